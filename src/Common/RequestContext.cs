namespace PELDEBEX.Utils.Common
{
    /// <summary>
    /// Keys of the request headers read through ContextHeader.
    /// </summary>
    public static class RequestContext
    {
        public const string UserId = "UserId";
    }
}
