/*
 * Contract for Unity Input System rebinding: restore defaults, rebind one binding by index, look
 * up data per identifier, detect duplicate paths, and notify listeners of changes.
 */
using Framework.Services;
using Generator;
using System.Collections.Generic;
using UnityEngine.Events;
using UnityEngine.InputSystem;

namespace Service.ControlMapping;

[EZService]
public interface IControlMappingService : IService
{
    void ResetBindingsToDefault();

    void StartRebinding(InputAction action, int bindingIndex);

    BindingData GetBindingDataForIdentifier(string identifier);

    List<string> GetIdentifiersForAllRebindables();

    /// <summary>
    /// Takes an effective binding path string.
    /// </summary>
    bool HasDuplicate(string effectivePath);

    UnityAction OnControlMappingChanged { get; set; }
}
