namespace MelriZa.Model.Dtos.Features
{
    using System.Collections.Generic;
    using MelriZa.Model.Tree.Items;

    /// <summary>
    /// Content of an express file: the express settings and the rooms with their data.
    /// </summary>
    public class XpressFileData
    {
        public XpressData XpressData { get; set; }
        public List<RoomItem> RoomItems { get; set; }
    }
}
