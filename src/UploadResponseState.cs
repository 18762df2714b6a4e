/// <summary>
/// Upload outcomes, with SUCCESS as zero and the other values naming rejection reasons.
/// </summary>
public enum UploadResponseState
{
	SUCCESS,
	GENERAL_ERROR,
	NOT_VALID,
	IS_MEGABOT,
	MAX_SUBMISSIONS,
	NOT_ENOUGH_RP
}
