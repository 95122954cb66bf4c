/*
 * Tagged IViewConfigSubpageType. During BaseSubpage construction it gets
 * TableConfigDataModelComponent from its root and initializes it.
 */
using UnityEngine;

namespace Zenlanix.UiManagment.SubPages
{
    public class TableConfigSubpage : BaseSubpage , IViewConfigSubpageType
    {
        private TableConfigDataModelComponent tableConfigDataModelComponent;

        public TableConfigSubpage(GameObject subpage) : base(subpage) { }
        public override void InitializeAsync()
        {
            tableConfigDataModelComponent = subpage.GetComponent<TableConfigDataModelComponent>();
            tableConfigDataModelComponent.Initialize();
        }
        
    }
}
