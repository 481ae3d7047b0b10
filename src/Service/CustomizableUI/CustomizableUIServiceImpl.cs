/*
 * Keeps an editable resource bar and a list of pinned professions for each zone, inside a
 * CustomizedUIData object owned by the data service. OnNewSession creates that object, or
 * OnSaveGameLoaded fetches it from the loaded store. InitCustomUIs then builds one ZoneUIData per
 * zone. The service's edit methods hand the change to the data object, which edits the lists and
 * calls MarkDirty, and then close the ingame DynamicWindow view.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Framework.Services;
using Data;

namespace Service.CustomizableUI
{
	[global::Generator.EZService]
	public interface ICustomizableUIService : Framework.Services.IService
	{
		[global::Generator.EZServiceData]
		public class CustomizedUIData : Service.Data.ObservableData<bool>
		{
			public ZoneUIData[] zoneUIData;

			/// <summary>
			/// Puts resourceType into slotID and moves the slot's old value to wherever
			/// resourceType was before. Example: bar [10, 20, 30], slotID 0, resourceType 30: the
			/// old value 10 replaces the first 30, giving [10, 20, 10], and then slot 0 becomes 30,
			/// giving [30, 20, 10]. If resourceType is not in the bar, the old value is simply
			/// overwritten.
			/// </summary>
			public void ApplyResourceToSlot(int zoneID, int slotID, int resourceType)
			{
				ZoneUIData cur = zoneUIData[zoneID];
				var curResourceType = cur.resourceBar[slotID];
				for (int i = 0, imax = cur.resourceBar.Count; i < imax; i++)
				{
					if (cur.resourceBar[i] == resourceType)
					{
						cur.resourceBar[i] = curResourceType;
						break;
					}
				}
				cur.resourceBar[slotID] = resourceType;
				MarkDirty();
			}
			public void AddStickyProfession(int zoneID, int professionID)
			{
				// List.Add keeps duplicates, so pinning the same profession twice stores it twice.
				// The Remove below takes out only the first match and does nothing if the ID is
				// absent.
				zoneUIData[zoneID].pinnedProfessions.Add(professionID);
				MarkDirty();
			}
			public void RemoveStickyProfession(int zoneID, int professionID)
			{
				zoneUIData[zoneID].pinnedProfessions.Remove(professionID);
				MarkDirty();
			}
		}

		void InitCustomUIs();

		void ApplyResourceToSlot(int zoneID, int slotID, int resourceType);
		void PinProfession(int zoneID, int professionID);
		void UnpinProfession(int zoneID, int professionID);

		ICustomizableUIService.CustomizedUIData GetCustomizedUIData();
		ZoneUIData GetCustomizedUIDataForZone(int zoneID);
	}

	public class ZoneUIData
	{
		public List<int> resourceBar = new List<int>();
		public List<int> pinnedProfessions = new List<int>();
	}

	public class CustomizableUIServiceImpl : ICustomizableUIService
	{
		[InjectService] private Service.Asset.IAssetService assetService;
		[InjectService] private Service.Zone.IZoneService   zoneService;
		[InjectService] private Service.UI.IUIService       uiService;
		[InjectService] private Service.Data.IDataService   dataService;

		/// <summary>
		/// Category IDs whose resources InitCustomUIs leaves out of every resource bar; filled in
		/// InitializeAsync.
		/// </summary>
		private List<int> forbiddenCategoriesInResourceBar;
        
		private ICustomizableUIService.CustomizedUIData data;
		public async Task InitializeAsync()
		{
			forbiddenCategoriesInResourceBar = new List<int> { global::Data._ResCategoryID.resourceSettler, global::Data._ResCategoryID.resourceItem };
			forbiddenCategoriesInResourceBar.Add(global::Data._ResCategoryID.resourceSettler);
			await Task.Yield();
		}

		/// <summary>
		/// Rebuilds every zone's bar from scratch, which drops any earlier slot order, and leaves
		/// the pinned lists empty. data must already be set by OnNewSession or OnSaveGameLoaded, or
		/// this throws a NullReferenceException.
		/// </summary>
		public void InitCustomUIs()
		{
			var allCategories = assetService.GetResourceCategories();
			var allResources = new List<IngameResource>();
			for (int i = 0, imax = allCategories.Count; i < imax; i++)
			{
				if(forbiddenCategoriesInResourceBar.Contains(allCategories[i])) continue;
				allResources.AddRange(assetService.GetAllResourcesForCategory(allCategories[i]));
			}
			// OrderBy is stable, so resources with equal ui.sorting keep their category order and
			// then their order within the category.
			var sortedResources = allResources.OrderBy(r => r.ui.sorting);

			var zoneCount = zoneService.GetZoneCount();
			data.zoneUIData = new ZoneUIData[zoneCount];
			for (int i = 0; i < zoneCount; i++)
			{
				ZoneUIData zoneUIData = new ZoneUIData();
				// Every zone gets the same list of resource IDs in ascending ui.sorting order.
				for (int j = 0, jmax = sortedResources.Count(); j < jmax; j++)
					zoneUIData.resourceBar.Add(sortedResources.ElementAt(j).resourceID);

				data.zoneUIData[i] = zoneUIData;
			}
		}

		public void ApplyResourceToSlot(int zoneID, int slotID, int resourceType)
		{
			data.ApplyResourceToSlot(zoneID, slotID, resourceType);
			//close after pin/unpin to refresh stuff
			uiService.CloseView(UserInterface.CanvasType.Ingame, "DynamicWindow");
		}

		public void PinProfession(int zoneID, int professionID)
		{
			data.AddStickyProfession(zoneID, professionID);
			//close after pin/unpin to refresh stuff
			uiService.CloseView(UserInterface.CanvasType.Ingame, "DynamicWindow");
		}

		public void UnpinProfession(int zoneID, int professionID)
		{
			data.RemoveStickyProfession(zoneID, professionID);
			//close after pin/unpin to refresh stuff
			uiService.CloseView(UserInterface.CanvasType.Ingame, "DynamicWindow");
		}
		public ICustomizableUIService.CustomizedUIData GetCustomizedUIData()  { return data; }
		/// <summary>
		/// Throws when zoneID is outside 0..zoneCount-1, or when InitCustomUIs has not yet filled
		/// zoneUIData.
		/// </summary>
		public ZoneUIData                              GetCustomizedUIDataForZone(int zoneID)  { return data.zoneUIData[zoneID]; }
		public void                                    OnNewSession() { data = dataService.Get<ICustomizableUIService.CustomizedUIData>(true); }

		public void OnQuit() { }
        public async Task OnSaveGameLoaded()
        {
            // Passing false means that a save without this entry leaves data null instead of
            // creating a fresh object.
            data = dataService.Get<ICustomizableUIService.CustomizedUIData>(false);
            await Task.Yield();
        }
        public void OnExitSession() { }
	}
}
