using System.Collections.Generic;

namespace BigOS.SaveSystem
{
    /// <summary>
    /// Class <c>PersBool</c> is a bool of the current game, kept in PersistenceManager under its key.
    /// </summary>
    public class PersBool
    {
        private readonly string key;

        public PersBool(string key)
        {
            this.key = key;
        }
    }

    /// <summary>
    /// Class <c>PersInt</c> is an int of the current game, kept in PersistenceManager under its key.
    /// </summary>
    public class PersInt
    {
        private readonly string key;

        public PersInt(string key)
        {
            this.key = key;
        }

        public int value
        {
            get => PersistenceManager.GetInt(key);
            set => PersistenceManager.SetInt(key, value);
        }
    }

    /// <summary>
    /// Class <c>PersIntList</c> is a list of ints of the current game, kept in PersistenceManager under its key.
    /// </summary>
    public class PersIntList
    {
        private readonly string key;

        public PersIntList(string key)
        {
            this.key = key;
        }

        public List<int> value => PersistenceManager.GetIntList(key);
    }
}
