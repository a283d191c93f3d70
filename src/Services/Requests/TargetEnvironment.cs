namespace Services.Requests
{
    /// <summary>
    /// Backend a request is sent to. Live and Stage go to the stage backend; Mockup answers from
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
