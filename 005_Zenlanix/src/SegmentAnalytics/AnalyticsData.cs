/*
 * Gives every analytics payload class a GetJSon method. It reflects over the object's public
 * properties and copies each non-null value into a Segment JsonObject as a string, and arrays
 * become JSON arrays of strings. Subclasses only declare properties, and each property name
 * becomes its JSON key unchanged.
 */
using Segment.Serialization;
using System.Reflection;

namespace SegmentAnalytics
{
    public abstract class AnalyticsData : IAnalyticsData
    {
        public JsonObject GetJSon()
        {
            return ReflectionHelper.ToJsonObject(this);
        }
    }
    
    internal static class ReflectionHelper
    {
        public static JsonObject ToJsonObject(object obj)
        {
            var json = new JsonObject();
            
            // Reads all public properties, including those declared by subclasses. A null value
            // skips the key entirely instead of sending null.
            foreach (var prop in obj.GetType().GetProperties())
            {
                var val = prop.GetValue(obj);
                if (val != null)
                {
                    // Unpack arrays
                    if (val is System.Array arr)
                    {
                        var jsonArray = new JsonArray();
                        foreach (var item in arr)
                        {
                            if (item != null)
                            {
                                // Null array elements are dropped, so an array {"a", null, "b"}
                                // becomes ["a","b"]. Each kept element is sent as its ToString
                                // text.
                                jsonArray.Add(item.ToString());
                            }
                        }
                        json[prop.Name] = jsonArray;   
                    }
                    else
                    {
                        // Non-array values are stringified as well, so an int 7 is sent as "7" and
                        // a bool true as "True".
                        json[prop.Name] = val.ToString();
                    }
                }
            }
            
            return json;
        }
    }
}
