/*
 * Carries an expedition's metadata as the data object for a POI tooltip.
 */
using System;
using Service.POI;
using UserInterface;

namespace UserInterface
{
	[Serializable]
	public class UIDef_POITooltipData : UITooltipDataBase
	{
		public ExpeditionMetaData expeditionMeta;
	}
}
