/// <summary>
/// 地编运行时信息
/// </summary>
public class EditInfo : TSingleton<EditInfo>
{
	/// <summary>
	/// Private, so code outside the class cannot create its own instance.
	/// </summary>
	private EditInfo()
	{
	}
	public bool isTerrainEditMode { get; set; }
	public int Level { get; set; }
	public bool IsTrapTestMode { get; set; }
}
