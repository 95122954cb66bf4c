/*
 * Serializable data for one main menu carousel card: the feature it launches, its background
 * sprite, and the localisation keys for its title and description.
 */
using Zenlanix;
using UnityEngine;

namespace Zenlanix.Components.Popups
{
    [System.Serializable]
    public class MainMenuCarouselItem: System.IEquatable<MainMenuCarouselItem>
    {
        public ProFeatureType feature;
        public Sprite background;
        public string titleKey;
        public string descriptionKey;

        public bool Equals(MainMenuCarouselItem other)
        {
            if (ReferenceEquals(null, other)) return false;
            // Only feature and titleKey count for equality, and the controller relies on this for
            // its List.Contains check and its HashSet de-duplication.
            return feature == other.feature && titleKey == other.titleKey;
        }

        public override int GetHashCode()
        {
            return feature.GetHashCode() ^ titleKey.GetHashCode();
        }
    }
}
