/*
 * Describes one sticker topic with its name, two icons, background, unlock level and the list of
 * Sticker entries in it.
 */
using System.Collections.Generic;

public class DataListStickerTopic
{
    public int id { get; set; }
    public string name { get; set; }
    public string icon { get; set; }
    public string icon2 { get; set; }
    public int levelUnlock { get; set; }
    public string background { get; set; }
    public List<Sticker> stickers { get; set; }
}
