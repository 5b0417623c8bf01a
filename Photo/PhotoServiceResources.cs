/*
 * Gives the photo module its localized strings and bitmaps through ResourceTypeBase, with one
 * lazily created shared instance behind the Resources property. GetStringResource and
 * GetBitmapResource both go through that instance, so the first call of either one creates it.
 */
using System;
using System.Threading;
using System.Resources;
using System.Drawing;
using Com.Pelvitia.PC.MediaSurfing2.Core;

namespace Com.Pelvitia.PC.MediaSurfing2.Photo
{
	/// <summary>
	///   リソースのデータマップの情報を保持します。
	/// </summary>
	public class PhotoServiceResources : ResourceTypeBase
	{
		/// <summary>
		/// <see cref="PhotoServiceResources"/>クラスの新しいインスタンスを初期化します。
		/// </summary>
		public PhotoServiceResources() : base( typeof( PhotoServiceResources ) , true ) { }

		// Singleton Pattern
		private static PhotoServiceResources s_resources = null;
		/// <summary>
		/// Lock object guarding the first creation of s_resources.
		/// </summary>
		private static Object s_syncObj = new Object();
		/// <summary>
		///   Singleton Pattern のためのアクセサです。
		/// </summary>
		public static PhotoServiceResources Resources
		{
			get
			{
				// ダブルチェック・ロッキング
				if ( s_resources == null )
				{
					Monitor.Enter( s_syncObj );
					try
					{
						// The second check under the lock stops two threads that both saw null
						// from each creating an instance.
						if ( s_resources == null )
						{
							s_resources = new PhotoServiceResources();
						}
					}
					finally
					{
						// Released in finally, so an exception in the constructor does not leave
						// the lock held.
						Monitor.Exit( s_syncObj );
					}
				}

				// Later calls return the same instance without taking the lock.
				return s_resources;
			}
		}

		/// <summary>
		/// 指定された名前を使用して、資源を文字列で取得します。
		/// </summary>
		/// <param name="name">リソース名。</param>
		public static string GetStringResource( string name )
		{
			return Resources.GetString( name );
		}

		/// <summary>
		/// 指定された名前を使用して、資源を画像で取得します。
		/// </summary>
		/// <param name="name">リソース名。</param>
		public static Bitmap GetBitmapResource( string name )
		{
			// The cast throws InvalidCastException if the named resource is of another type; a
			// null result passes through as null.
			return ( Bitmap )Resources.GetObject( name );
		}

	}
}
