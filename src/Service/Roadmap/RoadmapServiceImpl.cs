/*
 * Fetches a roadmap of entries from a web API, or from a bundled JSON fallback in streaming
 * assets, turns their images into sprites and hands them to RoadmapUIPresenter for display.
 * ShowRoadmap prepares the UI and starts the fetch as a fire-and-forget async method. Tick then
 * polls each frame and adds the cards once per load, as soon as loading ends. The roadmapLoading
 * and presenterUpdated flags coordinate these two paths, so showing the roadmap again during a
 * load does not start a parallel fetch.
 */
using Service.FileSystem;
using Service.Input;
using Service.Localization;
using Service.Roadmap.Models;
using System.Net.Http;
using System.Threading.Tasks;
using Framework.Services;
using Newtonsoft.Json;
using UnityEngine;

namespace Service.Roadmap
{
  public class RoadmapServiceImpl : IRoadmapService
  {
    [InjectService]
    private IFileSystemService fileSystemService;
    [InjectService]
    private ILocalizationService localizationService;
    [InjectService]
    private IInputService inputService;

    private RoadmapSettings settings;

    private RoadmapUIPresenter presenter;

    /// <summary>
    /// Loads the settings asset from Resources on first access and caches it.
    /// </summary>
    protected RoadmapSettings Settings
    {
      get
      {
        if (settings == null)
        {
          settings = Resources.Load<RoadmapSettings>(RoadmapSettings.EXPECTED_PATH);
        }
        return settings;
      }
    }

    private Roadmap.Models.RoadmapCollection roadmap;
    private const FSDomain FILE_DOMAIN = FSDomain.SteamingAssets;
    private bool roadmapActive;
    private bool roadmapLoading;
    private bool presenterUpdated;

    /// <summary>
    /// Pull the roadmap from the api, async
    /// </summary>
    public async void GetRoadmapAsync()
    {
      roadmap = null;

      // A failed request or a failed deserialization is logged and leaves this null, as does a
      // response that deserializes to null; either way the file fallback below is used.
      Roadmap.Models.RoadmapCollection receivedRoadmap = null;
      bool isFilebasedRoadmap = false;
      try
      {
        HttpClient httpClient = new HttpClient();


        // The request URL is baseUrl followed by the published-entries filter.
        string response = await httpClient.GetStringAsync(Settings.apiSettings.GetRequestUrl);

        receivedRoadmap = JsonConvert.DeserializeObject<Roadmap.Models.RoadmapCollection>(response);
      }
      catch (System.Exception ex)
      {
        Debug.LogWarning("[Roadmap Service] Unable to retrieve & resolve roadmap! Here is the catched message: ");
        Debug.LogWarning(ex.Message);
      }

      // request the filebased roadmap if we couldn't get a api-based one
      if (receivedRoadmap == null)
      {
        // The fallback path is basePath plus jsonPath from the settings, read from streaming
        // assets.
        string filebasedRoadmapData = fileSystemService.LoadFileAsStringAtDomain(FILE_DOMAIN, Settings.fallbackSettings.JsonPath);
        receivedRoadmap = JsonConvert.DeserializeObject<Roadmap.Models.RoadmapCollection>(filebasedRoadmapData);
        isFilebasedRoadmap = true;
      }

      // get image for entries
      if (receivedRoadmap != null)
      {
        if (!isFilebasedRoadmap)
        {
          // API images are downloaded one at a time, each awaited before the next; entries with a
          // blank or missing image path get no sprite.
          foreach (Entry entry in receivedRoadmap.entries)
          {
            Entry workaroundEntryReference = entry;
            Sprite sprite = string.IsNullOrWhiteSpace(entry.image?.path) ? null : await SetImage(entry.image.path);
            workaroundEntryReference.imageSprite = sprite;
          }
        }
        else
        {
          // File-based entries always get a sprite, because SetFilebasedImage uses the fallback
          // image for blank or missing paths.
          foreach (Entry entry in receivedRoadmap.entries)
          {
            Entry workaroundEntryReference = entry;
            Sprite sprite = SetFilebasedImage(entry.image.path);
            workaroundEntryReference.imageSprite = sprite;
          }
        }
      }
      roadmap = receivedRoadmap;
      // Cleared only at the end, after the images, so Tick adds cards only once everything,
      // sprites included, is ready.
      roadmapLoading = false;
    }

    /// <summary>
    /// Builds a sprite from an image file in streaming assets, or from the configured fallback
    /// image when the path is blank or no such file exists. The 2x2 texture is a placeholder that
    /// LoadImage resizes to the decoded image. The sprite covers the whole texture with a centred
    /// pivot and 100 pixels per unit.
    /// </summary>
    public Sprite SetFilebasedImage(string path)
    {
      Texture2D tex = new Texture2D(2, 2);
      if (!string.IsNullOrWhiteSpace(path) && fileSystemService.FileExistsInDomain(FSDomain.SteamingAssets, path))
      {
        tex.LoadImage(fileSystemService.LoadFileAsBytesAtDomain(FSDomain.SteamingAssets, path));
      }
      else
      {
        tex.LoadImage(fileSystemService.LoadFileAsBytesAtDomain(FSDomain.SteamingAssets, Settings.fallbackSettings.FallbackImagePath));
      }
      Rect rect = new Rect(0, 0, tex.width, tex.height);
      return Sprite.Create(tex, rect, new Vector2(0.5f, 0.5f), 100f); ;
    }

    /// <summary>
    /// Turns a relative image path into a full URL and downloads it. For "a.png" the image-specific
    /// prefix is added first, giving "storage/uploads/a.png" with the default settings, and then
    /// the image base URL goes in front; a path that already contains the prefix only gets the
    /// base. Returns null when the download fails.
    /// </summary>
    public async Task<Sprite> SetImage(string url)
    {
      // tack on image related url
      if (!url.Contains(settings.apiSettings.imageSpecificUrl))
      {
        url = settings.apiSettings.imageSpecificUrl + url;
      }
      url = settings.apiSettings.imageBaseUrl + url;

      if (!string.IsNullOrWhiteSpace(url))
      {
        byte[] data = null;
        try
        {
          HttpClient httpClient = new HttpClient();
          data = await httpClient.GetByteArrayAsync(url);
        }
        catch (System.Exception ex)
        {
          Debug.LogWarning("[Roadmap Service] Unable to retrieve roadmap image! Here is the catched message:");
          Debug.LogWarning(ex.Message);
        }

        if (data != null)
        {
          Texture2D newImage = new Texture2D(2, 2);
          ImageConversion.LoadImage(newImage, data);
          Rect rect = new Rect(0, 0, newImage.width, newImage.height);
          return Sprite.Create(newImage, rect, new Vector2(0.5f, 0.5f), 100f);
        }
      }
      return null;
    }

    public async Task InitializeAsync()
    {
      // HideRoadmap is the close-button callback, so closing the UI also clears roadmapActive.
      presenter = new RoadmapUIPresenter(Settings, localizationService, this.HideRoadmap);
      await Task.Yield();
    }

    public void ShowRoadmap()
    {
      UpdateRoadmap();

      roadmapActive = true;
    }

    public void UpdateRoadmap()
    {
      // The stage is cleared and the loading bar shown on every call, even while a fetch is
      // already running.
      presenter.PrepareStage();
      if (!roadmapLoading)
      {
        // Resetting this lets Tick add cards again when the new load finishes.
        presenterUpdated = false;
        roadmapLoading = true;
        // Not awaited; the method signals completion by clearing roadmapLoading.
        GetRoadmapAsync();
      }
    }

    public void HideRoadmap()
    {
      roadmapActive = false;

      presenter.HideStage();
    }

    public void Tick()
    {
      if (roadmapActive)
      {
        if (inputService.GetCurrentInputState().escape.performed)
        {
          HideRoadmap();
        }

        // we process this here, because the async stuff may be done after the ui was initialized
        // and we only continue as soon as we have the data
        if (!roadmapLoading && !presenterUpdated)
        {
          presenterUpdated = true; // prevents endless UI updates
          // With no entries, the loading bar stays visible and no cards are added, not even the
          // placeholder entry.
          if (roadmap != null && roadmap.entries != null && roadmap.entries.Count > 0)
          {
            presenter.HideLoadingBar();
            foreach (Entry entry in roadmap.entries)
            {
              presenter.AddNewCardToStage(entry);
            }

            // The placeholder entry always goes after the real cards.
            presenter.AddFakeEntry();
          }
        }

        // Spins the loading bar while it is shown.
        presenter.Tick();
      }
    }

    public void OnExitSession()
    {
      // noop
    }

    public void OnNewSession()
    {
      // noop
    }

    public void OnQuit()
    {
      // noop
    }

    public async Task OnSaveGameLoaded()
    {
      // noop
      await Task.Yield();
    }
  }
}
