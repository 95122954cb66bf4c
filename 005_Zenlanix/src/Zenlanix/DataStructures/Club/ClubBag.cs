// The set of clubs switched on in the club picker, sent with the club bag event.
using System.Collections.Generic;

namespace Zenlanix.DataStructures.Club
{
    public class ClubBag
    {
        public List<Club> Clubs { get; set; } = new List<Club>();
    }
}
