using System;
using System.Collections.Generic;

namespace PRIBEVIO
{
	/// <summary>
	/// Contains HitZone configuration data.
	/// </summary>
	public class HitZoneData
	{
		/// <summary>
		/// Dimensions (x,y) of the Ball Only Zone in pixels.  Read/Write.
		/// </summary>
		public PixelPoint BallOnlyZoneDimensions;

		/// <summary>
		/// x,y pixel points to outline the Ball Only Zone.  Read/Write.
		/// </summary>
		public List<PixelPoint> BallOnlyZonePoints;

		/// <summary>
		/// Dimensions (x,y) of the Ball and Club Zone in pixels.  Read/Write.
		/// </summary>
		public PixelPoint BallAndClubZoneDimensions;

		/// <summary>
		/// x,y pixel points to outline the Ball and Club Zone.  Read/Write.
		/// </summary>
		public List<PixelPoint> BallAndClubZonePoints;


		/// <summary>
		/// Creates a shallow copy of the current <see cref="HitZoneData"/>; the point lists are shared.
		/// </summary>
		internal HitZoneData ShallowCopy()
		{
			// Point lists stay shared, so changing one copy's list also changes the other's.
			return (HitZoneData)this.MemberwiseClone();
		}

		/// <summary>
		/// Creates a copy of the current <see cref="HitZoneData"/>.
		/// </summary>
		internal HitZoneData DeepCopy()
		{
			// MemberwiseClone clones the simple types from one object to another;
			// We just have to clone the list of points ourselves.
			HitZoneData retval = (HitZoneData)this.MemberwiseClone();

			// Fresh lists make the copy independent; PixelPoint is a struct, so Add copies each
			// point by value.
			retval.BallOnlyZonePoints = new List<PixelPoint>(5);
			// Throws if either source list is null.
			foreach ( PixelPoint pt in this.BallOnlyZonePoints )
			{
				retval.BallOnlyZonePoints.Add( pt );
			}

			retval.BallAndClubZonePoints = new List<PixelPoint>(5);
			foreach ( PixelPoint pt in this.BallAndClubZonePoints )
			{
				retval.BallAndClubZonePoints.Add( pt );
			}

			return retval;
		}

		/// <summary>
		/// Pixel point string JSon friendly.
		/// </summary>
		public static string ToString( PixelPoint p )
		{
			// Produces "x,y" with no brackets; callers add the brackets, e.g. X=10, Y=20 gives
			// "10,20".
			return p.X.ToString() + "," + p.Y.ToString();
		}

		/// <summary>
		/// Returns a JSon string representing a list of pixel points.
		/// </summary>
		public static string ToString( List<PixelPoint> list )
		{
			string retval = Localization.StringTable.GetString57();

			// Each point becomes "[x,y]", joined by commas with none after the last, e.g.
			// "[1,2],[3,4]"; an empty list adds nothing.
			for ( int i = 0; i < list.Count; ++i )
			{
				retval += "[" + ToString(list[i]) + "]";
				if ( i+1 < list.Count )
					retval += ",";
			}
			return retval;
		}


		/// <summary>
		/// Converts the specified HitZoneData to a JSon string.
		/// </summary>
		/// <returns>Json string as a string.</returns>
		public override string ToString()
		{
			string retval = Localization.StringTable.GetString57();
			retval += " \"ballOnly\":{\n  \"zoneDimensions\":[" + ToString( this.BallOnlyZoneDimensions ) + "],\n  \"zonePoints\":" + ToString( this.BallOnlyZonePoints  ) + "\n },\n" ;
			// The ballAndClub block ends after its point list, followed by the closing braces.
			retval += " \"ballAndClub\":{\n  \"zoneDimensions\":[" + ToString( this.BallAndClubZoneDimensions ) + "],\n  \"zonePoints\":" + ToString( this.BallAndClubZonePoints  ) + "\n }\n}";

			return retval;
		}

		/// <summary>
		/// Contains 2D screen coordinates (x,y) for a point in a display (screen) panel.
		/// </summary>
		public struct PixelPoint
		{
			/// <summary>
			/// X value on the display.
			/// </summary>
			public UInt16 X;

			/// <summary>
			/// Y value on the display.
			/// </summary>
			public UInt16 Y;
		}
	}
}
