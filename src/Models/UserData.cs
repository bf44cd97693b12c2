namespace DravaRex.Models
{
    /// <summary>
    /// The session: the signed-in user's id (0 for a guest), name and culture.
    /// </summary>
    public static class UserData
    {
        public static int Id_User { get; set; }
        public static string Name { get; set; }
        public static string CurrentCulture { get; set; }
    }
}
