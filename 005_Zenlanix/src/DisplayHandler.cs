#if !UNITY_EDITOR && UNITY_STANDALONE_WIN

public class DisplayHandler
{
    public enum Display
    {
        DISPLAY1,
        DISPLAY2,
        DISPLAY3
    }
}

#endif
