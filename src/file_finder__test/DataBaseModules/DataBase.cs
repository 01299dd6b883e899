namespace file_finder__test.DataBaseModules
{
    /// <summary>
    /// LogIn only constructs it and calls nothing on it.
    /// </summary>
    public class DataBase
    {
    }
}
