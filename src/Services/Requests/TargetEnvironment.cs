namespace Services.Requests
{
    /// <summary>
    /// Backend a request is sent to. Live is the same backend as Production; Mockup answers from
    /// the canned files under Resources.
    /// </summary>
    public enum TargetEnvironment
    {
        Production,
        Live,
        Stage,
        Mockup
    }
}
