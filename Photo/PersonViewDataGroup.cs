/*
 * Defines a person view that combines other person views into one node of a tree. Child views are
 * kept in an observable collection, and a change handler keeps a parallel list of child names in
 * step with it. ViewSet is excluded from XML serialization by XmlIgnore while ViewNameSet is not,
 * so after loading, the manager rebuilds the children from the names. Faces, the similarity
 * condition and the icon are each built from the children, and nested groups recurse.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Drawing;
using System.Xml.Serialization;

using Com.Pelvitia.PC.MediaSurfing2.Photo;

namespace Com.Pelvitia.PC.MediaSurfing2.Photo
{
	public class PersonViewDataGroup : PersonViewDataBase
	{
		private bool m_isAndOperation;
		/// <summary>
		/// Shared by every instance; set once by the static constructor, and every new group starts
		/// with this name until it is renamed.
		/// </summary>
		static String s_defaultName;
		private ObservableCollection<PersonViewDataBase> m_viewSet;
		private List<string> m_viewNameSet;


		#region Constructors /////////

		static PersonViewDataGroup()
		{
			using ( PhotoServiceResources resources = new PhotoServiceResources() )
			{
				s_defaultName = PhotoServiceResources.GetStringResource( "PersonViewDataGroup.DefaultName" );
			}
		}

		public PersonViewDataGroup()
		{
			m_viewSet = new ObservableCollection<PersonViewDataBase>();
			// Subscribed before anything is added, so that ViewNameSet receives the name of every
			// child, including children added by Clone and by the manager's restore step.
			m_viewSet.CollectionChanged += new NotifyCollectionChangedEventHandler( ViewSet_CollectionChanged );
			m_viewNameSet = new List<string>();
			this.Name = s_defaultName;
		}

		#endregion /////////


		#region Properties /////////

		public bool IsAndOperation
		{
			get
			{
				return m_isAndOperation;
			}
			set
			{
				m_isAndOperation = value;
			}
		}

		[XmlIgnore]
		public ObservableCollection<PersonViewDataBase> ViewSet
		{
			get
			{
				return m_viewSet;
			}
		}

		public List<string> ViewNameSet
		{
			get
			{
				return m_viewNameSet;
			}
		}

		[XmlIgnore]
		public override ReadOnlyCollection<PhotoFaceInfo> Faces
		{
			get
			{
				// A new list is built on each read, concatenating child faces in ViewSet order;
				// nested groups contribute their own flattened lists. Children with 2 and 3 faces
				// give 5 entries, and a face held by two children appears twice.
				List<PhotoFaceInfo> faces = new List<PhotoFaceInfo>();
				foreach ( PersonViewDataBase view in m_viewSet )
				{
					faces.AddRange( view.Faces );
				}
				return faces.AsReadOnly();
			}
		}

		#endregion /////////


		#region Methods /////////

		#region GetFaceSimilarityCondition
		public override FaceSimilarityConditionBase GetFaceSimilarityCondition()
		{
			FaceSimilarityConditionGroup faceSimilarityConditionGroup = new FaceSimilarityConditionGroup();
			faceSimilarityConditionGroup.IsAndOperation = this.IsAndOperation;
			// Each child supplies its own condition, so a nested group yields a nested condition
			// group that carries its own IsAndOperation.
			foreach ( PersonViewDataBase viewData in this.m_viewSet )
			{
				FaceSimilarityConditionBase condition = viewData.GetFaceSimilarityCondition();
				faceSimilarityConditionGroup.Conditions.Add( condition );
			}
			return faceSimilarityConditionGroup;
		} 
		#endregion

		#region Equals GetHashCode
		public override bool Equals( object obj )
		{
			// Uses the exact runtime type, so an instance of a subclass never equals a plain
			// group.
			if ( obj != null && this.GetType().Equals( obj.GetType() ) )
			{
				PersonViewDataGroup viewGroup = obj as PersonViewDataGroup;
				if ( this.Name.Equals( viewGroup.Name ) && this.IsDateOrderAscending == viewGroup.IsDateOrderAscending
					 && m_isAndOperation == viewGroup.m_isAndOperation && this.m_viewSet.Count == viewGroup.m_viewSet.Count )
				{
					bool isMatchAll;
					// Children are compared without regard to order: each child here must equal
					// some child of the other group, and the counts must match, so {A, B} equals
					// {B, A}.
					foreach ( PersonViewDataBase viewData in this.m_viewSet )
					{
						isMatchAll = false;
						foreach ( PersonViewDataBase viewDataGroup in viewGroup.m_viewSet )
						{
							if ( viewData.Equals( viewDataGroup ) )
							{
								isMatchAll = true;
								break;
							}
						}
						if ( isMatchAll == false )
						{
							return false;
						}
					}
					return true;
				}
			}
			return false;
		}
		public override int GetHashCode()
		{
			// Only Name is hashed; groups that are equal always share a name, so this agrees with
			// Equals.
			return this.Name.GetHashCode();
		}
		#endregion


		/// <summary>
		/// Takes the first two children that return a non-null icon. For a 64x64 size, the second
		/// icon is drawn into the rectangle (32, 32, 32, 32), the bottom-right quarter of the first
		/// icon, and that first bitmap is changed in place. With one icon it is returned unchanged;
		/// with none the result is null.
		/// </summary>
		public override Bitmap GetIconImage( Size size )
		{
			int index = 0;
			Bitmap[] bitmap = new Bitmap[2];
			using ( IEnumerator<PersonViewDataBase> enumerator = this.m_viewSet.GetEnumerator() )
			{
				while ( enumerator.MoveNext() )
				{
					Bitmap iconImage = enumerator.Current.GetIconImage( size );
					if ( iconImage != null )
					{
						bitmap[index] = iconImage;
						index++;
						if ( index >= bitmap.Length )
						{
							break;
						}
					}
				}
			}
			if ( index == 2 )
			{
				using ( Graphics graphics = Graphics.FromImage( bitmap[0] ) )
				{
					Rectangle rect = new Rectangle( size.Width / 2, size.Height / 2, size.Width / 2, size.Height / 2 );
					graphics.DrawImage( bitmap[1], rect );
				}
			}
			return bitmap[0];
		}

		public bool ContainsView( PersonViewDataBase view )
		{
			if ( view == null )
			{
				return false;
			}
			foreach ( PersonViewDataBase personViewDataBase in this.m_viewSet )
			{
				// Matching is by Name, not by reference or Equals, and the search goes depth-first
				// into nested groups.
				if ( personViewDataBase.Name.Equals( view.Name ) )
				{
					return true;
				}
				PersonViewDataGroup viewgroup;
				viewgroup = personViewDataBase as PersonViewDataGroup;
				if ( viewgroup != null )
				{
					if ( viewgroup.ContainsView( view ) == true )
					{
						return true;
					}
				}
			}
			return false;
		}

		public override PersonViewDataBase Clone()
		{
			PersonViewDataGroup viewGroup = new PersonViewDataGroup();
			viewGroup.Name = this.Name;
			viewGroup.IsDateOrderAscending = this.IsDateOrderAscending;

			// Manager is shared by reference, while the children are copied through their own
			// Clone.
			viewGroup.Manager = this.Manager;
			viewGroup.m_isAndOperation = m_isAndOperation;
			foreach ( PersonViewDataBase viewData in m_viewSet )
			{
				viewGroup.m_viewSet.Add( viewData.Clone() );
			}
			return viewGroup;
		}

		#endregion /////////


		#region ViewSet_CollectionChanged /////////

		/// <summary>
		/// Add appends a name only if it is absent. Remove and Replace drop the old item's name.
		/// Replace then adds the new names, and Reset empties the list. Move leaves the list as it
		/// is.
		/// </summary>
		private void ViewSet_CollectionChanged( object sender, NotifyCollectionChangedEventArgs e )
		{
			if ( e.Action == NotifyCollectionChangedAction.Add )
			{
				foreach ( PersonViewDataBase newItem in e.NewItems )
				{
					bool containsName = false;
					foreach ( string name in m_viewNameSet )
					{
						if ( name.Equals( newItem.Name ) )
						{
							containsName = true;
							break;
						}
					}
					if ( containsName == false )
					{
						m_viewNameSet.Add( newItem.Name );
					}
				}
			}
			if ( e.Action == NotifyCollectionChangedAction.Remove || e.Action == NotifyCollectionChangedAction.Replace )
			{
				foreach ( PersonViewDataBase oldItem in e.OldItems )
				{
					bool containsName = false;
					foreach ( string name in m_viewNameSet )
					{
						if ( name.Equals( oldItem.Name ) )
						{
							containsName = true;
							break;
						}
					}
					if ( containsName == false )
					{
						continue;
					}
					m_viewNameSet.Remove( oldItem.Name );
				}
			}
			if ( e.Action == NotifyCollectionChangedAction.Replace )
			{
				foreach ( PersonViewDataBase newItem in e.NewItems )
				{
					if ( m_viewNameSet.Contains( newItem.Name ) == false )
					{
						m_viewNameSet.Add( newItem.Name );
					}
				}
			}
			if ( e.Action == NotifyCollectionChangedAction.Reset )
			{
				m_viewNameSet.Clear();
			}
		}

		#endregion /////////
	}
}
