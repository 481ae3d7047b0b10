/*
 * Per-session tutorial state: strings of tutorials already shown, a queue of tutorial view data,
 * and a skip flag.
 */
using System.Collections.Generic;

namespace Service.UITutorial
{
	public class ServiceData
	{
		public List<string> alreadyDisplayedTutorials = new List<string>();
		public Queue<UserInterface.UIVIEW_Tutorial_InfoData> dataQueue = new Queue<UserInterface.UIVIEW_Tutorial_InfoData>();
		public bool skipTutorials;
	}
}
