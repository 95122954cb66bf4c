// Puts the corner points of a hit zone in ring order, clockwise around their centre starting
// from the point nearest the top-left, so a polygon drawn through them does not cross itself.
using System;
using System.Collections.Generic;
using System.Linq;

namespace PRIBEVIO
{
    internal static class HitZonePointSorter
    {
        internal static List<HitZoneData.PixelPoint> Sort(List<HitZoneData.PixelPoint> points)
        {
            if (points == null || points.Count < 3)
            {
                return points;
            }
            double cx = points.Average(p => (double)p.X);
            double cy = points.Average(p => (double)p.Y);
            // Image coordinates: Y grows downwards, so increasing atan2 runs clockwise on screen.
            var ring = points.OrderBy(p => Math.Atan2(p.Y - cy, p.X - cx)).ToList();
            int start = 0;
            for (int i = 1; i < ring.Count; i++)
            {
                if (ring[i].X + ring[i].Y < ring[start].X + ring[start].Y)
                {
                    start = i;
                }
            }
            var sorted = new List<HitZoneData.PixelPoint>(ring.Count);
            for (int i = 0; i < ring.Count; i++)
            {
                sorted.Add(ring[(start + i) % ring.Count]);
            }
            return sorted;
        }
    }
}
