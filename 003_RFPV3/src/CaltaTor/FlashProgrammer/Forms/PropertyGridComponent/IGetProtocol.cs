/*
 * Declares a single method that returns a protocol code as an unsigned integer.
 */
namespace CaltaTor.FlashProgrammer.Forms.PropertyGridComponent
{
	/// <summary>
	/// プロトコル取得インタフェース
	/// </summary>
	public interface IGetProtocol
	{
		uint GetProtocol();
	}
}
