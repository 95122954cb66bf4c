using System;

namespace Zenlanix.PathTree
{
    /// <summary>
    /// Tree based data structure that uses a path of nodes to access a specific node represented by an object, TObject.
    /// </summary>
    /// <typeparam name="TObject"></typeparam>
    public class PathTree<TObject>
    {
        /// <summary>
        /// The root holds no object. Every path starts among the root's children.
        /// </summary>
        public Node Root => root;

        protected Node root;

        public PathTree()
        {
            root = new Node();
        }

        /// <summary>
        /// parentNodeObjectsPath lists the ancestors from the root's child down to the parent of
        /// tObject. An empty array means tObject is a direct child of the root.
        /// </summary>
        public virtual Node Find( TObject tObject, TObject[] parentNodeObjectsPath )
        {
            if ( tObject == null )
            {
                throw new ArgumentNullException( "tObject was null!" );
            }

            if ( parentNodeObjectsPath == null )
            {
                throw new ArgumentNullException( "parentNodeObjectsPath was null!" );
            }

            return Find( root, tObject, parentNodeObjectsPath );

        }

        /// <summary>
        /// Example: with path [A,B] and target C, this finds A under node, then B under A, then C
        /// under B. Any missing step returns null.
        /// </summary>
        private static Node Find( Node node, TObject tObject, TObject[] parentNodeObjectsPath )
        {
            TObject nodeObject;
            bool lastNodeInPath;

            //Grab next node object in the path
            //We will skip this part if the parent node list is empty,
            //as the passed in tObject will be the target node object.
            if ( parentNodeObjectsPath.Length > 0 )
            {
                nodeObject = parentNodeObjectsPath[0];
                lastNodeInPath = false;
            }
            else
            {
                nodeObject = tObject;
                lastNodeInPath = true;
            }

            Node foundNode = node.FindChild( nodeObject );

            //node was not found so we will exit here.
            if ( foundNode == null )
            {
                return null;
            }

            //we have found the node, we are done.
            if ( lastNodeInPath )
            {
                return foundNode;
            }
            else
            {
                //We still have nodes to find.
                //Construct a array containing the remaining parents that we need to find.
                TObject[] remainingParentNodeObjects = new TObject[parentNodeObjectsPath.Length - 1];
                // Drops the first path element, so [A,B] becomes [B] for the next level.
                Array.Copy( parentNodeObjectsPath, 1, remainingParentNodeObjects, 0, remainingParentNodeObjects.Length );

                //Recursively call find, starting in the child node we just found.
                //We pass our object that tObject being searched for because in the last call we will need it for the unpacking
                //concern.
                return Find( foundNode, tObject, remainingParentNodeObjects );
            }
        }

        /// <summary>
        /// Returns null if the path does not resolve. Otherwise it detaches the node from its
        /// parent and returns it.
        /// </summary>
        public Node Remove( TObject tObject, TObject[] parentNodeObjectsPath )
        {
            Node node = Find( tObject, parentNodeObjectsPath );
            if ( node ==null )
            {
                return null;
            }
            
            // The found node always has a parent here, because Find only returns children.
            node.Parent.RemoveChild( tObject );

            return node;
        }
    }

}
