namespace SputnikGame.LUtils;

public static class UGameUtils
{
    /// <summary>
    /// Game ticks as seconds, at UGameConstants.TickRate milliseconds a tick: 1600 ticks give 80.
    /// </summary>
    public static double TickToSeconds(long ticks)
    {
        return ticks * UGameConstants.TickRate / 1000.0;
    }
}
