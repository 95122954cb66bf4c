// One club type of the club library (its name, picture and clubs).
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Zenlanix.DataStructures.Club
{
    [Serializable]
    public class ClubTypeGroup
    {
        [SerializeField] private string clubTypeName;
        [SerializeField] private Sprite clubSprite;
        [SerializeField] private int clubType;
        [SerializeField] private List<string> clubNames = new List<string>();

        public List<Club> Clubs { get; set; } = new List<Club>();

        public string GetClubTypeName => clubTypeName;
        public Sprite GetClubSprite => clubSprite;

        public void SetClubTypeName(string name)
        {
            clubTypeName = name;
        }

        /// <summary>
        /// Builds the clubs from the names set on the asset; a group whose clubs were set in code
        /// keeps them.
        /// </summary>
        public void Initialize()
        {
            if (Clubs != null && Clubs.Count > 0)
            {
                return;
            }

            Clubs = new List<Club>();
            foreach (string clubName in clubNames)
            {
                Clubs.Add(new Club { ClubName = clubName, ClubType = clubType });
            }
        }
    }
}
