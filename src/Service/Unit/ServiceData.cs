/*
 * Holds two private dictionaries from int keys to float values, for food and water consumption.
 */
using System.Collections.Generic;

namespace Service.Unit
{
	public class ServiceData
	{
		Dictionary<int, float> foodConsumption = new Dictionary<int, float>();
		Dictionary<int, float> waterConsumption = new Dictionary<int, float>();
	}
}
