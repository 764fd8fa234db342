namespace DradaTra.Mobile.Core.DataModels
{
    /// <summary>
    /// A council; read from JSON through the constructor (parameters named as the properties).
    /// </summary>
    public class LocalAuthority
    {
        public LocalAuthority(int id, string name)
        {
            Id = id;
            Name = name;
        }

        public int Id { get; private set; }

        public string Name { get; private set; }
    }
}
