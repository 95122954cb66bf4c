using UnityEngine.UI;

// ReSharper disable once CheckNamespace

public class FlightViewRawImage : RawImage
{
}
