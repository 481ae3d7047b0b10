/*
 * Shows an error panel whenever Unity reports an error, an exception or an assert, and offers
 * buttons to close it, open the feedback tool or open the game's data folder. Both log callbacks
 * are subscribed in OnEnable and removed in OnDisable. The main-thread callback shows the panel
 * directly. The threaded callback only sets a flag, which Update turns into a call to Open.
 * Initialize must be called for service injection and the language listener, and OnDestroy removes
 * that listener only if Initialize ran.
 */
using Framework;
using Framework.Services;
using GentlyUI.UIElements;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace UserInterface
{
   public class UIOopsie : MonoBehaviour
   {
      [InjectService]
      private Service.Localization.ILocalizationService localizationService;

      [InjectService]
      private Service.Feedback.IFeedbackService feedbackService;

      [SerializeField]
      private GMTextComponent title;

      [SerializeField]
      private GMTextComponent message;

      [SerializeField]
      private GMTextComponent openFeedbackTool;

      [SerializeField]
      private GMTextComponent openGameFolderLabel;

      [SerializeField]
      private GMTextComponent closeLabel;

      public GameObject uiMessage;
      public Button closeButton;
      public Button openFeedbackButton;
      public Button openGameFolderButton;

      /// <summary>
      /// Set the first time the panel is shown. After that, errors and exceptions no longer reopen
      /// it, but HandleLog still reopens it on asserts.
      /// </summary>
      private bool wasTriggered;
      /// <summary>
      /// Set by the threaded log callback, which leaves the UI alone and lets Update show the
      /// panel. It is never cleared.
      /// </summary>
      private bool errorReceived;
      /// <summary>
      /// Guards OnDestroy so the language listener is removed only after Initialize has registered
      /// it.
      /// </summary>
      private bool initialized;

      public static UIOopsie instance;

      /// <summary>
      /// Injects the services before it touches localizationService. It does not call Localize, so
      /// the texts are set only when a language change is reported.
      /// </summary>
      public void Initialize()
      {
         Core.GetInstance().InjectServicesFor(this);

         localizationService.AddLanguageChangedListener(OnLanguageChanged);
         initialized = true;
      }

      private void OnLanguageChanged()
      {
         Localize();
      }

      private void Localize()
      {
         title.SetText(localizationService.GetLocalization(-508051676));
         message.SetText(localizationService.GetLocalization(-1827215953));
         openFeedbackTool.SetText(localizationService.GetLocalization(312634831));
         openGameFolderLabel.SetText(localizationService.GetLocalization(1505860652));
         closeLabel.SetText(localizationService.GetLocalization(-1498177783));
      }
      // Start is called before the first frame update
      void Start()
      {
         if (!IsErrorWarningAllowed())
         {

            Application.logMessageReceived -= HandleLog;
            Application.logMessageReceivedThreaded -= HandleLogThreaded;
            GameObject.Destroy(gameObject);
         }

         instance = this;
         closeButton.onClick.AddListener(Close);
         openGameFolderButton.onClick.AddListener(OpenGameFolder);
         openFeedbackButton.onClick.AddListener(OpenFeedbackTool);

      }

      bool IsErrorWarningAllowed()
      {
         return true; // Set this to false to disable the oopsie in a released build.
      }

      /// <summary>
      /// Each enable subscribes to the log callbacks and starts with the panel hidden.
      /// </summary>
      void OnEnable()
      {
         Application.logMessageReceived += HandleLog;
         Application.logMessageReceivedThreaded += HandleLogThreaded;

         Close();
      }

      void OnDisable()
      {
         Application.logMessageReceived -= HandleLog;
         Application.logMessageReceivedThreaded -= HandleLogThreaded;
      }

      /// <summary>
      /// Asserts pass this check even after wasTriggered is set, but Open still ignores them once
      /// the panel has been triggered.
      /// </summary>
      void HandleLogThreaded(string logString, string stackTrace, LogType type)
      {
         if ((!wasTriggered && (type == LogType.Error || type == LogType.Exception)) || type == LogType.Assert)
         {
            errorReceived = true;
         }
      }

      /// <summary>
      /// Because the assert test sits outside the wasTriggered check, every assert activates the
      /// panel again, even after it was closed.
      /// </summary>
      void HandleLog(string logString, string stackTrace, LogType type)
      {
         if ((!wasTriggered && (type == LogType.Error || type == LogType.Exception)) || type == LogType.Assert)
         {
            wasTriggered = true;
            uiMessage.SetActive(true);
         }
      }

      private void Update()
      {
         // errorReceived stays true, so once the panel has been closed this calls Open every
         // frame. Open does nothing there because wasTriggered is already set.
         if (errorReceived && !uiMessage.activeSelf)
         {
            Open();
         }
      }

      public void Open()
      {
         if (!wasTriggered)
         {
            wasTriggered = true;
            uiMessage.SetActive(true);
         }
      }

      private void OpenGameFolder()
      {
         string filePath = Application.persistentDataPath;
         Debug.Log("Trying to open game log folder at: " + filePath);

         // Hands a file URL for persistentDataPath to the operating system, which opens that
         // folder.
         Application.OpenURL("file:///" + filePath);
      }

      void OpenFeedbackTool()
      {
         feedbackService.OpenFeedbackWindow();
      }

      private void Close()
      {
         uiMessage.SetActive(false);
      }

      void OnDestroy()
      {
         if (initialized)
         {
            localizationService.RemoveLanguageChangedListener(OnLanguageChanged);
         }
      }
   }
}
