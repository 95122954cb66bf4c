using UnityEngine;

namespace Zenlanix.UnitDisplay
{
    /// <summary>
    /// public data object for each Category of parameters-- should be an enum but that is unreasonably complicated to do at this point.
    /// </summary>
    public class CategoryInfo
    {
        public string name { get; private set; }
        public Color color { get; private set; }

        public CategoryInfo(string name, Color color)
        {
            this.name = name;
            this.color = color;
        }
    }

}
