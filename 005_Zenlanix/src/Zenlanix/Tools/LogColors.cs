/*
 * Colour categories for log output. The leading entries name kinds of logged item, such as events,
 * methods, properties, value types, errors and warnings. Most later entries are plain colours.
 * Values follow declaration order from 0, so inserting an entry shifts every later number.
 */
namespace Zenlanix.Tools
{
    public enum LogColors
    {
        NORMAL,
        EVENT,
        METHOD,
        PROPERTY,
        FLOAT,
        INT,
        STRING,
        SERVICE_EVENT,
        BOOL,
        ERROR,
        WARN,
        WHITE,
        RED,
        BLACK,
        BLUE,
        BLUE_RICH,
        BLUE_SKY,
        BABY_BLUE,
        STRONG_BLUE,
        GREEN,
        LIME_GREEN,
        ORANGE,
        BURNT_ORANGE,
        TEAL,
        YELLOW,
        MAGENTA,
        PINK,
        LAWN_GREEN,
        TODO,
        ZENLANIX_BLUE
    }
}
