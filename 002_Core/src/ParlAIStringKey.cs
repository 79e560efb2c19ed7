/*
 * Keys for ParlAI texts; the first ten take the values 0 to 9 implicitly.
 */
using UnityEngine;

public enum ParlAIStringKey
{
	ParlAISelectAI,
	ParlAI_LabMenu_Title,
	ParlAI_LabMenu_Description,
	ParlAI_SelectionPanel_Title,
	ParlAI_DiscoverCollectible_Text,
	ParlAI_P2E_CantSpeekPrevCollectedText,
	ParlAI_P2E_CantSpeekPrevCollectedText2,
	ParlAI_MicInactive_Toast,
	ParlAI_LostWalletLabButtonTitle,
	ParlAI_LostWalletLabButtonText,
	/// <summary>
	/// These explicit values leave 10 to 29 unused and keep these two members fixed.
	/// </summary>
	ParlAI_PrivacyPolicyTitle = 30,
	ParlAI_PrivacyPolicyText = 31,
}
