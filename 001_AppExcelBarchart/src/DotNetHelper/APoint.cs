namespace DotNetHelper
{
	/// <summary>
	/// ポイント単位の座標
	/// </summary>
	public struct APoint
	{
		public double X;
		public double Y;
	}
}
