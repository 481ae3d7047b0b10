namespace Service.Achievement
{
    using System;
    using Components;
    using Leopotam.EcsLite;
    using Systems;

    public partial class AchievementServiceImpl
    {
	/// <summary>
	/// The inter world of the running session, fetched again by each check that reads it.
	/// </summary>
	private EZInterWorld interWorld;

	/// <summary>
	/// One vehicle of every type listed for the vehicle achievements. Without a type list the
	/// check stays in the rotation.
	/// </summary>
	private bool UnlockVehiclersity()
	{
		int[] typeIDs = VehicleTypeIDs;
		if (typeIDs == null || typeIDs.Length == 0)
		{
			return vehiclersity.wasUnlocked;
		}

		CollectVehicles();
		for (int i = 0; i < typeIDs.Length; i++)
		{
			if (CountVehiclesOfType(typeIDs[i]) == 0)
			{
				return vehiclersity.wasUnlocked;
			}
		}

		Unlock(vehiclersity);
		return true;
	}

	/// <summary>
	/// The number of vehicles of the listed types that the player has.
	/// </summary>
	private bool UnlockVehicles()
	{
		int[] typeIDs = VehicleTypeIDs;
		if (typeIDs == null)
		{
			return false;
		}

		CollectVehicles();
		int count = 0;
		for (int i = 0; i < typeIDs.Length; i++)
		{
			count += CountVehiclesOfType(typeIDs[i]);
		}

		if (!vehicles1.wasUnlocked) { Progress(vehicles1, count); return false; }

		return true;
	}

	/// <summary>
	/// The most settlers riding in one vehicle.
	/// </summary>
	private bool UnlockClownCar()
	{
		int adultId = assetService.GetSettings().resources.resourceID.adult.resourceID;
		interWorld = entityManagerService.GetInterWorld();
		int most = 0;
		EcsFilter<FilterTransformComponent> filter = ecsFilterService.GetInterzoneVehicleWithSettlerFilter();
		foreach ((int entity, FilterTransformComponent _) in filter)
		{
			SlotBasedInventoryComponent inventory = interWorld.GetSlotBasedInventoryComponent(entity);
			int settlers = 0;
			for (int slot = 0; slot < inventory.slotCount; slot++)
			{
				var slotData = inventory.GetSlotData(slot);
				if (slotData.ResourceID == adultId)
				{
					settlers += slotData.Amount;
				}
			}

			most = Math.Max(most, settlers);
		}

		if (!clownCar.wasUnlocked) { Progress(clownCar, most); return false; }

		return true;
	}

	/// <summary>
	/// Refills units with the vehicles of the session.
	/// </summary>
	private void CollectVehicles()
	{
		interWorld = entityManagerService.GetInterWorld();
		units.Clear();
		unitService.GetAllUnits(units);
	}

	private int CountVehiclesOfType(int entityDefinitionID)
	{
		int count = 0;
		for (int i = 0; i < units.Count; i++)
		{
			if (interWorld.HasEntityDefinitionComponent(units[i], out EntityDefinitionComponent definition) && definition.entityDefinitionID == entityDefinitionID)
			{
				count++;
			}
		}

		return count;
	}
    }
}
