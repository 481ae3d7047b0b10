/*
 * Summary of one savegame, written as its .meta JSON file; IsValid accepts format 34 or later.
 */
using System;

namespace Service.Data
{
	public class SavegameMetaData
	{
		public bool IsValid => fileFormat >= 34;
		
		public Int32 sessionId    ;
		public Int32 gameType   ;
		public Int32 seasons    ;
		public DateTime          date;
		public Int32 fileFormat ;
		public String filename;
		public String title;
		public bool isAutosave;
	}
}
