/*
 * Keeps child models as the value of a single member whose name equals this collection's own Name.
 * AddObjects creates that member and points each child's Owner at this collection. Objects,
 * TryGetObjects and enumeration read the member back, and ReplaceObject swaps one entry. Until
 * AddObjects runs there is no member: reads then yield an empty sequence, and ReplaceObject
 * throws.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;

namespace Devart.SytaTor.Documenter
{
	public class DocModelCollection : DocModel, IDocModelCollection, IDocModel, IEnumerable<IDocModel>, IEnumerable
	{
		/// <summary>
		/// Enumerates Objects again on every call, so the count is zero before AddObjects and
		/// tracks later replacements.
		/// </summary>
		public int ObjectsCount
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return Enumerable.Count(Objects);
			}
		}

		public IEnumerable<IDocModel> Objects
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				// The member is looked up by this collection's own Name, the same key AddObjects
				// stores under.
				IProperty member = GetMember(Name);
				if (member == null)
				{
					// An empty sequence rather than null lets callers enumerate or count without a
					// null check.
					return Enumerable.Empty<IDocModel>();
				}
				return (IEnumerable<IDocModel>)member.Value;
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public DocModelCollection()
			: base("List")
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public bool TryGetObjects(string name, out DocModel model)
		{
			// Linear, case-sensitive search that stops at the first match, so with duplicate names
			// the later models are never returned; an item that is not a DocModel makes the cast
			// throw.
			foreach (IDocModel current in Objects)
			{
				if (string.Equals(current.Name, name, System.StringComparison.Ordinal))
				{
					model = (DocModel)current;
					return true;
				}
			}
			model = null;
			return false;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void AddObjects(IEnumerable<IDocModel> models, string displayName, PresentationType presentationType = PresentationType.ListOfIncluded, bool isIncludableObjects = false)
		{
			// Owners are set before the property is stored, so every stored model already points
			// at this collection.
			foreach (IDocModel model in models)
			{
				model.GetProperty("Owner").Value = this;
			}
			Property property = null;
			if (isIncludableObjects)
			{
				property = new IncludableProperty(Name, models, presentationType, displayName);
			}
			else
			{
				property = new Property(Name, models, presentationType, displayName);
			}
			AddMember(property);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void ReplaceObject(IDocModel model, IDocModel newmodel)
		{
			IProperty member = GetMember(Name);
			if (member == null)
			{
				throw new System.InvalidOperationException();
			}
			// A list value is edited in place, keeping position: replacing the item at index 2 of
			// 5 leaves newmodel at index 2.
			IList<IDocModel> list = member.Value as IList<IDocModel>;
			if (list != null)
			{
				int index = list.IndexOf(model);
				if (index == -1)
				{
					// If the model is absent, nothing changes, and neither Owner is touched.
					return;
				}
				model.GetProperty("Owner").Value = null;
				list.RemoveAt(index);
				newmodel.GetProperty("Owner").Value = this;
				list.Insert(index, newmodel);
				return;
			}
			// Any other sequence is copied into a new list, edited, and stored back as the member
			// value only when the model was found.
			IEnumerable<IDocModel> enumerable = member.Value as IEnumerable<IDocModel>;
			if (enumerable == null)
			{
				throw new System.InvalidOperationException();
			}
			list = new List<IDocModel>(enumerable);
			int position = list.IndexOf(model);
			if (position != -1)
			{
				model.GetProperty("Owner").Value = null;
				list.RemoveAt(position);
				newmodel.GetProperty("Owner").Value = this;
				list.Insert(position, newmodel);
				member.Value = list;
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public IEnumerator<IDocModel> GetEnumerator()
		{
			return Objects.GetEnumerator();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		IEnumerator IEnumerable.GetEnumerator()
		{
			return Objects.GetEnumerator();
		}
	}
}
