namespace Paris.Game.Data
{
    /// <summary>
    /// Names an item of GameInfo.Items by its EnumName, as level objects store it.
    /// </summary>
    public class ItemIdentifier
    {
        public ItemIdentifier(string key)
        {
            Key = key;
        }

        public string Key { get; set; }
    }
}
