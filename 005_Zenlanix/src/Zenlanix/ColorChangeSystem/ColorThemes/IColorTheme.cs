/*
 * A color theme exposes a settable list of per-page color themes.
 */
using System.Collections.Generic;

namespace Zenlanix.ColorChangeSystem.ColorThemes
{
    public interface IColorTheme
    {
        public List<PageColorTheme> pageColorThemes { get; set; }
    }
}
