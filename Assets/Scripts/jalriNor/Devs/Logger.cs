namespace jalriNor.Devs
{
    /// <summary>
    /// Developer log: D for debug output, E for errors; each takes a message or an exception.
    /// </summary>
    public static class Logger
    {
        public static void D(object message)
        {
            UnityEngine.Debug.Log(message);
        }

        public static void E(object message)
        {
            UnityEngine.Debug.LogError(message);
        }
    }
}
