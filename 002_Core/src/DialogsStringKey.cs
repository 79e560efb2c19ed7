/*
 * Keys for dialog title texts, plus a serializable row that pairs one key with its per-language
 * text areas.
 */
using System.Collections.Generic;
using UnityEngine;

public enum DialogsStringKey
{
    /// <summary>
    /// None takes value 0, so an unset key field never equals a real title key.
    /// </summary>
    None,

    /// <summary>
    /// Titles take implicit values from 1 upward, so inserting a member here renumbers every later
    /// key and changes what previously serialized integers point to.
    /// </summary>
    Title_Information,
    Title_Alert,
    Title_Confirmation,
    Title_Warning,
    Title_Error,
    Title_Success,
    Title_Prompt,
    Title_Input,
    Title_Save_As,
    Title_Open_File,
    Title_Select_Folder,
    Title_Print,
    Title_Preferences,
    Title_About,
    Title_Help,
    Title_Options,
    Title_Security,
    Title_Settings,
    Title_Permissions,
    Title_Connection,
    Title_Progress,
    Title_Download,
    Title_Upload,
    Title_Message,
    Title_Notification,
    Title_Feedback,
    Title_Update,
    Title_Upgrade,
    Title_Quit,
    Title_Restart,
    Title_Logout,
    Title_Account,
    Title_License,
    Title_Terms_and_Conditions,
    Title_Privacy_Policy
}


[System.Serializable]
public struct DialogsStringKeyTextArea
{
    [HideInInspector]
    public string name;
    public DialogsStringKey key;
    public List<StringTextAreaPerLanguage> stringsTextAreasPerLanguage;
}
