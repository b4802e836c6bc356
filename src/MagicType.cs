/// <summary>
/// Names the four magics; CollectableMagicItem hands one to PlayerController.ApplyMagic.
/// </summary>
public enum MagicType
{
	kFireBall,
	kIceBall,
	kElectricity,
	kInvincibility
}
