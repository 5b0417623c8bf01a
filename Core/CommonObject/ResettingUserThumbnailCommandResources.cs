namespace Com.Pelvitia.PC.MediaSurfing2.Core.CommonObject
{
	/// <summary>
	/// Represents a set of the resources.
	/// </summary>
	internal sealed class ResettingUserThumbnailCommandResources : ResourceTypeBase
	{
		#region Constructor

		/// <summary>
		/// Creates an instance.
		/// </summary>
		public ResettingUserThumbnailCommandResources() : base( typeof( ResettingUserThumbnailCommandResources ) )
		{
		}

		#endregion
	}
}
