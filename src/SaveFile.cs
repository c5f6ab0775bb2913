namespace UserAssist
{
    /// <summary>
    ///     The base class for saving in different file formats
    /// </summary>
    public abstract class SaveFile
    {
        /// <summary>
        /// A writer is used in this order: Begin, Header, AddRow for each record, End, then Content
        /// to get the text.
        /// </summary>
        public abstract void Begin();
        public abstract void Header(string[] headers);
        public abstract void AddRow(string[] data);
        public abstract void End();
        public abstract string Content();
    }
}
