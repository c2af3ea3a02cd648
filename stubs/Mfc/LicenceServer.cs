// Stand-in for the Dravilix licence server. No licence server can be reached from here, so every
// request is refused: no key is made and no licence check is passed.
public static class LicenceServer
{
    public static bool Ask(string request, string[] fields, out string answer)
    {
        answer = $"the licence server refused \"{request}\": no licence server is reachable from here";
        return false;
    }
}
