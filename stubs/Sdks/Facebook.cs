// Stand-in for the Facebook Unity SDK's namespace Facebook.Unity (social login, sharing, requests). A plain
// stand-in written from the callers in src, not recalled from the SDK's source. For now src only imports the
// namespace; the social-login members of FB come with the social issue.
namespace Facebook.Unity
{
    public static class FB
    {
    }
}
