using System;
using System.Collections.Generic;

namespace Zenlanix.PathTree
{
    /// <summary>
    /// A tree node holding one object and an ordered child list. Child lookups compare objects with
    /// Equals.
    /// </summary>
    public class Node
    {
        /// <summary>
        /// Object associated with this node.  Initialized during construction of the node.
        /// </summary>
        public object Object { get; private set; }

        /// <summary>
        /// Is this node a leaf?  A node is a leaf if it has no children.
        /// </summary>
        public bool IsLeaf => children.Count == 0;

        /// <summary>
        /// The depth in the tree this node is at.
        /// </summary>
        public int Depth { get; private set; }

        /// <summary>
        /// The parent node of this node.  If this is equal to starting node, then this function will return null.
        /// </summary>
        public Node Parent { get; private set; }

        /// <summary>
        /// All of the children of this node.  
        /// </summary>
        public IEnumerable<Node> Children => children;

        private readonly List<Node> children = new List<Node>();

        /// <summary>
        /// Root constructor: depth 0, with no parent and no object.
        /// </summary>
        public Node()
        {
            this.Depth = 0;
        }

        /// <summary>
        /// Both arguments are required. Depth is one more than the parent's, so a child of the root
        /// has depth 1 and its child depth 2.
        /// </summary>
        public Node( Node parent, object nodeObject )
        {
            if ( parent == null )
            {
                throw new ArgumentNullException( "parent was null!" );
            }

            if ( nodeObject == null )
            {
                throw new ArgumentNullException( "nodeObject was null!" );
            }
            
            this.Parent = parent;
            this.Object = nodeObject;
            this.Depth = parent.Depth + 1;
        }

        public virtual Node AppendChild( object childObject )
        {
            //InsertChild will construct the node object for us.
            return InsertChild( childObject, children.Count );
        }

        /// <summary>
        /// Returns false if the node is not a child here. The index applies after the removal, so
        /// with children [A,B,C], moving A to 2 gives [B,C,A].
        /// </summary>
        public virtual bool MoveChild( Node childNode, int index )
        {
            if ( children.Contains( childNode ) )
            {
                children.Remove( childNode );
                children.Insert( index, childNode );
                return true;
            }

            return false;
        }

        /// <summary>
        /// Builds the node with this as its parent, then inserts it. It returns null if a sibling
        /// already holds an equal object.
        /// </summary>
        public virtual Node InsertChild( object childObject, int index )
        {
            //Create our new child after the null check happens inside the construtor.
            Node node = new Node( this, childObject );
            //Perform the insert with our new node object.
            return InsertChild( node, index );
        }

        public virtual Node AppendChild( Node childNode )
        {
            return InsertChild( childNode, children.Count );
        }
        /// <summary>
        /// Rejects an object equal to one already held by a child and returns null, so sibling
        /// objects stay unique. index must be between 0 and Count, or List.Insert throws.
        /// </summary>
        public virtual Node InsertChild( Node childNode, int index )
        {
            object objToAdd = childNode.Object;
            //Check to see if this child already has the object.  We really don't want 2 nodes with the same object.
            foreach ( Node checkedNode in children )
            {
                //Prevent two children from being at the same spot.
                if ( objToAdd != null && checkedNode.ContainsObject( objToAdd ) )
                {
                    return null;
                }
            }

            children.Insert(index, childNode);

            return childNode;
        }

        /// <summary>
        /// Removes only the first child whose object equals childObject. Returns that node, or null
        /// if none matched.
        /// </summary>
        public virtual Node RemoveChild(object childObject)
        {
            for (int i = 0; i < children.Count; i++)
            {
                Node node = children[i];
                if (node.ContainsObject(childObject))
                {
                    //found the node, remove it.
                    children.RemoveAt(i);
                    return node;
                }
            }

            return null;
        }

        /// <summary>
        /// Looks in the immediate children of this node for a child containing the specified object.
        /// </summary>
        /// <param name="childObject">Object we are searching for.</param>
        /// <returns>Node that has the specified object or null if it could not be found.</returns>
        public Node FindChild( object childObject )
        {
            // Returns null when no child matches.
            return children.Find( (node) => { return node.ContainsObject( childObject ); } );
        }

        public bool ContainsObject( object o )
        {
            // Calls Equals on the argument, so o must not be null. The root's Object is null and
            // never matches.
            return o.Equals( Object );
        }

        /// <summary>
        /// Returns -1 when no child holds the object.
        /// </summary>
        public int FindChildIndex( object childObject )
        {
            Node node = children.Find( ( nodeToCheck ) => { return nodeToCheck.ContainsObject( childObject ); } );
            return children.IndexOf( node );
        }
    }
}
