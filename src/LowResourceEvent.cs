/*
 * Builds a low-resource message from the listed resource types, localizing each type's name as an
 * injected body value, delivers it to the messaging system, then runs the outcome.
 */
using System.Collections.Generic;
using UnityEngine;

public class LowResourceEvent : MessageEventBase
{
    #region Public Fields

    public List<ResourceType> lowResourceTypes;

    #endregion

    #region Public Methods

    public override void ActivateEvent()
    {
        // The body key depends on how many types are listed, so each count needs its own key, e.g.
        // two types use "_LowResourceEventBodyText2".
        var bodyText = "_LowResourceEventBodyText" + lowResourceTypes.Count;

        var valuesForInjection = new string[lowResourceTypes.Count];

        for(int i = 0; i < lowResourceTypes.Count; i++)
        {
            // The lookup key is "_" plus the enum name plus "Resource"; the results fill the
            // injection array in list order.
            var resourceString = Assets.SimpleLocalization.LocalizationManager.Localize("_" + lowResourceTypes[i].ToString() + "Resource");

            valuesForInjection[i] = resourceString;
        }

        message.messageBodyTextKey = bodyText;
        message.messageBodyTextValuesForInjection = valuesForInjection;

        SceneReferenceController.SR.menuController.menuControllerMessagingSystem.RecieveMessage(message, null);

        ActivateOutcome();
    }

    #endregion
}
