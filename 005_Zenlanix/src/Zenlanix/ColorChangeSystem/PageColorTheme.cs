/*
 * Groups item colours under the page type they colour.
 */
using System;
using System.Collections.Generic;

namespace Zenlanix.ColorChangeSystem
{
    public class PageColorTheme
    {
        public Type pageType;
        public List<ItemTypeData> itemTypeData;
    }
}
