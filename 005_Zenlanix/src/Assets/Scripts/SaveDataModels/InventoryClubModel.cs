using System;


namespace Assets.Scripts.SaveDataModels
{
    public class InventoryClubModel
    {
        public string id;
        public string brand;
        public string type;
        public string model;
        public string loft;
        public string shaft;
        public string hand;
        public string flex;

        /// <summary>
        /// Hash combines the same eight fields that Equals compares, so two equal clubs
        /// hash alike in a dictionary or set.
        /// </summary>
        public override int GetHashCode() => HashCode.Combine(id, brand, type, model, loft, shaft, hand, flex);

        /// <summary>
        /// Equal only when the runtime types match exactly and all eight string fields match by
        /// ordinal value; null fields compare equal to null.
        /// </summary>
        public override bool Equals(object item)
        {
            if (item == null || !GetType().Equals(item.GetType()))
            {
                return false;
            }

            InventoryClubModel club = (InventoryClubModel)item;
            return id == club.id && brand == club.brand && type == club.type && model == club.model && loft == club.loft && shaft == club.shaft && hand == club.hand && flex == club.flex;
        }
    }
}
