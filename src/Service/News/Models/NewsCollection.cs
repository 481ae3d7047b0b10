using Utils.CockpitAPI;


namespace Service.News.Models
{
    /// the news collection container to support newtonsoft.json deserialize calls
    /// - will default to our local api news entry container
    public class NewsCollection : Collection<Entry>
    {
    }
}
