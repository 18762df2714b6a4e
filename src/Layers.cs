/// <summary>
/// Resolves a fixed set of Unity layer indices by name once, when the class is first used, and
/// combines them into layer bit masks. Each mask sets bit n for every layer index n it lists, so
/// indices 2 and 4 would give 4 | 16 = 20, and listing an index twice changes nothing.
/// </summary>
internal sealed class Layers
{
	/// <summary>
	/// NameToLayer returns -1 for a name that is not defined. C# uses only the low five bits of a
	/// shift count, so 1 &lt;&lt; -1 then sets bit 31 in every mask that lists that index.
	/// </summary>
	public static int LayerIndex01 = UnityEngine.LayerMask.NameToLayer(StringResolver.ResolveString(85303469));
	public static int LayerIndex02 = UnityEngine.LayerMask.NameToLayer(StringResolver.ResolveString(85304148));
	public static int LayerIndex03 = UnityEngine.LayerMask.NameToLayer(StringResolver.ResolveString(85304179));
	public static int LayerIndex04 = UnityEngine.LayerMask.NameToLayer(StringResolver.ResolveString(85304090));
	public static int LayerIndex05 = UnityEngine.LayerMask.NameToLayer(StringResolver.ResolveString(85304065));
	public static int LayerIndex06 = UnityEngine.LayerMask.NameToLayer(StringResolver.ResolveString(85304115));
	public static int LayerIndex07 = UnityEngine.LayerMask.NameToLayer(StringResolver.ResolveString(85304097));
	public static int LayerIndex08 = UnityEngine.LayerMask.NameToLayer(StringResolver.ResolveString(85304275));
	public static int LayerIndex09 = UnityEngine.LayerMask.NameToLayer(StringResolver.ResolveString(85304260));
	public static int LayerIndex10 = UnityEngine.LayerMask.NameToLayer(StringResolver.ResolveString(85304296));
	public static int LayerIndex11 = UnityEngine.LayerMask.NameToLayer(StringResolver.ResolveString(85304216));
	public static int LayerIndex12 = UnityEngine.LayerMask.NameToLayer(StringResolver.ResolveString(85304206));
	public static int LayerIndex13 = UnityEngine.LayerMask.NameToLayer(StringResolver.ResolveString(85304250));
	public static int LayerIndex14 = UnityEngine.LayerMask.NameToLayer(StringResolver.ResolveString(85304246));
	public static int LayerIndex15 = UnityEngine.LayerMask.NameToLayer(StringResolver.ResolveString(85304224));
	public static int LayerIndex16 = UnityEngine.LayerMask.NameToLayer(StringResolver.ResolveString(85303895));
	public static int LayerIndex17 = UnityEngine.LayerMask.NameToLayer(StringResolver.ResolveString(85303929));
	public static int LayerIndex18 = UnityEngine.LayerMask.NameToLayer(StringResolver.ResolveString(85303911));
	public static int LayerIndex19 = UnityEngine.LayerMask.NameToLayer(StringResolver.ResolveString(85303816));
	public static int LayerIndex20 = UnityEngine.LayerMask.NameToLayer(StringResolver.ResolveString(85303858));
	public static int LayerIndex21 = UnityEngine.LayerMask.NameToLayer(StringResolver.ResolveString(85303855));

	/// <summary>
	/// Static fields initialize in textual order, so the masks must stay below the indices they
	/// read. Moved above them, they would see the indices as 0 and set bit 0 instead.
	/// </summary>
	public static int CollisionMask01 = 1 << LayerIndex06 | 1 << LayerIndex04 | 1 << LayerIndex02;
	/// <summary>
	/// CollisionMask03 is this mask without LayerIndex15.
	/// </summary>
	public static int CollisionMask02 = 1 << LayerIndex14 | 1 << LayerIndex12 | 1 << LayerIndex15;
	public static int CollisionMask03 = 1 << LayerIndex12 | 1 << LayerIndex14;
	/// <summary>
	/// Masks 07, 08 and 09 extend this one. 07 adds LayerIndex15, and 08 and 09 both add
	/// LayerIndex02 on top of that, so those two hold the same bits.
	/// </summary>
	public static int CollisionMask04 = 1 << LayerIndex06 | 1 << LayerIndex04 | 1 << LayerIndex12 | 1 << LayerIndex14 | 1 << LayerIndex19 | 1 << LayerIndex21;
	/// <summary>
	/// Same as CollisionMask04 with LayerIndex02 in place of LayerIndex06 and LayerIndex04.
	/// </summary>
	public static int CollisionMask05 = 1 << LayerIndex02 | 1 << LayerIndex12 | 1 << LayerIndex14 | 1 << LayerIndex19 | 1 << LayerIndex21;
	public static int CollisionMask06 = 1 << LayerIndex02;
	public static int CollisionMask07 = 1 << LayerIndex06 | 1 << LayerIndex04 | 1 << LayerIndex12 | 1 << LayerIndex14 | 1 << LayerIndex15 | 1 << LayerIndex19 | 1 << LayerIndex21;
	public static int CollisionMask08 = 1 << LayerIndex06 | 1 << LayerIndex04 | 1 << LayerIndex12 | 1 << LayerIndex14 | 1 << LayerIndex15 | 1 << LayerIndex19 | 1 << LayerIndex21 | 1 << LayerIndex02;
	public static int CollisionMask09 = 1 << LayerIndex06 | 1 << LayerIndex04 | 1 << LayerIndex02 | 1 << LayerIndex12 | 1 << LayerIndex14 | 1 << LayerIndex15 | 1 << LayerIndex19 | 1 << LayerIndex21;
	public static int CollisionMask10 = 1 << LayerIndex06 | 1 << LayerIndex05 | 1 << LayerIndex17 | 1 << LayerIndex03 | 1 << LayerIndex01 | 1 << LayerIndex16 | 1 << LayerIndex06 | 1 << LayerIndex19 | 1 << LayerIndex20 | 1 << LayerIndex21;
	public static int CollisionMask11 = 1 << LayerIndex06 | 1 << LayerIndex04 | 1 << LayerIndex03 | 1 << LayerIndex12 | 1 << LayerIndex14;
}
