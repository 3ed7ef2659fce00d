/*
 * Builds a view model tree over NodeData. Each instance holds its node, a Parent link and a
 * mutable AllChildren list, and exposes the node's dates, visible children, siblings and language
 * spread. Parent and AllChildren are set separately, so whoever builds the tree must keep the two
 * directions consistent. Descendant queries walk AllChildren recursively. Ancestor queries follow
 * Parent upward.
 */
using Fluid.Common;
using Fluid.Localization;
using Fluid.ViewModels;
using Cydanor.Media.Models;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Cydanor.Media.ViewModels
{
	public class NodeViewModel : ViewModel
	{
		/// <summary>
		/// The constructor never sets this, so a root keeps null, which empties Siblings and ends
		/// ancestor walks.
		/// </summary>
		public NodeViewModel Parent		{ get; set; }
		public NodeData		 Node		{ get; private set; }
		public virtual Nullable<DateTime> Date { get { return Node.Date; } }
		public virtual Nullable<DateTime> EndDate { get { return Node.EndDate; } }

		/// <remarks>
		/// All child reference collections are mutable; this is necessary to allow reloading of the view model
		/// </remarks>
		public List<NodeViewModel>		AllChildren { get; protected internal set; }

		public List<NodeViewModel>  Children
		{
			get
			{
				// With a debugger attached, hidden children show and AllChildren itself is
				// returned. Otherwise a new filtered list is built on each call, so edits to it
				// don't reach the tree.
				return System.Diagnostics.Debugger.IsAttached ? AllChildren : AllChildren.Where(c => c.Node.IsVisible).ToList();
			}
		}

		public IEnumerable<NodeViewModel>		Siblings
		{
			get
			{
				if (Parent == null)
				{
					return new List<NodeViewModel>();
				}
				else
				{
					// The result includes this node itself when it is visible.
					return Parent.Children;
				}
			}
		}

		/// <remarks>
		/// Mutable for the same reason as the references above are
		/// </remarks>
		public List<TagViewModel>		Tags { get; set; }

		public string					TypeName { get { return GetType().Name; } }

		public bool						IsMultilingual
		{
			get
			{
				// Only texts with a value count, and neutral is removed before counting. So text
				// in one language plus neutral text does not make the node multilingual, while
				// text in two non-neutral languages does.
				var countTextLanguages = Node.Texts.Where(t => t.Value != null).Select(t => t.Language).Distinct().Except(Language.Neutral).Count();
				var countMediaLanguages = Node.Medias.Select(m => m.Language).Distinct().Except(Language.Neutral).Count();

				return (countTextLanguages > 1) || (countMediaLanguages > 1);
			}
		}

		public NodeViewModel(NodeData node)
		{
			Node = node;
			AllChildren = new List<NodeViewModel>();
			Tags = new List<TagViewModel>();
		}

		/// <remarks>
		/// This is the method to use when a node could be inheriting its parent's field.
		/// I.e. if the field is not set, fallback on the parent.
		/// </remarks>
		public string GetLocalizedTextWithInheritanceIfApplicable(TextSemantic textSemantic, Language language = default(Language), bool languageFallback = true)
		{
			var text = Node.GetString(textSemantic, language, languageFallback);

			// An unset field in the node's own data is only treated as missing when it comes back
			// null.
			if(text == default(string))
			{
				if(!textSemantic.IsInheritable)
				{
					return default(string);
				} else
				{
					// The inheritance reads the parent node's data directly and goes one level up
					// only. A value missing there too comes back as null.
					text = Node.Parent.GetString(textSemantic, language, languageFallback);
				}
			}
			return text;
		}

		/// <summary>
		/// Hidden children are reset as well, since the walk follows AllChildren. Subclasses
		/// override this to reset their own state.
		/// </summary>
		public virtual void Reset()
		{
			foreach(var child in AllChildren)
			{
				child.Reset();
			}
		}
		public List<MediaData> GetAllMedias<T>(MediaType type) where T : NodeViewModel
		{
			// Only descendants of type T are searched; this node's own media are not included, and
			// hidden descendants are.
			return GetDescendants<T>().GetMedias(type);
		}

		public List<MediaData> GetMediaMetadatas()
		{
			return Node.Medias;
		}

		public List<NodeViewModel> AllDescendants
		{
			get
			{
				return GetDescendants(predicate: n => true);
			}
		}

		public NodeViewModel GetDescendant(Guid nodeId)
		{
			return GetDescendant<NodeViewModel>(nodeId);
		}

		public T GetDescendant<T>(Guid nodeId) where T : NodeViewModel
		{
			// The search excludes this node, and a match that is not a T comes back as null rather
			// than being skipped.
			return GetDescendants(predicate: vm => vm.Node.Id == nodeId).FirstOrDefault() as T;
		}

		public NodeViewModel GetDescendantIncludingSelf(Guid nodeId)
		{
			return GetDescendantIncludingSelf<NodeViewModel>(nodeId);
		}

		public T GetDescendantIncludingSelf<T>(Guid nodeId) where T : NodeViewModel
		{
			return GetDescendantsIncludingSelf(predicate: vm => vm.Node.Id == nodeId).FirstOrDefault() as T;
		}

		public List<NodeViewModel> GetDescendants(bool excludeInvisible = false, Predicate<NodeViewModel> predicate = null)
		{
			return GetDescendants<NodeViewModel>(this, excludeInvisible, predicate);
		}

		public List<T> GetDescendants<T>(bool excludeInvisible = false, Predicate<T> predicate = null) where T : NodeViewModel
		{
			return GetDescendants<T>(this, excludeInvisible, predicate);
		}

		private List<T> GetDescendants<T>(NodeViewModel nodeViewModel, bool excludeInvisible = false, Predicate<T> predicate = null) where T : NodeViewModel
		{
			// The type is tested first so that the predicate and the cast only ever see nodes of
			// type T.
			Func<NodeViewModel, bool> isMatch = c =>
			{
				var correctType = c is T;

				if (predicate == null)
				{
					return correctType && (!excludeInvisible || c.Node.IsVisible);
				}

				return correctType && predicate((T)c) && (!excludeInvisible || c.Node.IsVisible);
			};

			// Matching direct children come first, then each child's subtree in turn. For children
			// A and B with kids A1 and B1, the order is A, B, A1, B1.
			var descendants = nodeViewModel.AllChildren
				.Where(isMatch)
				.Cast<T>()
				.ToList();

			// The recursion goes into every child, matching or not, so excludeInvisible hides a
			// node but not its visible descendants.
			foreach (var child in nodeViewModel.AllChildren)
			{
				descendants.AddRange(GetDescendants<T>(child, excludeInvisible, predicate));
			}

			return descendants;
		}

		/// <summary>
		/// excludeInvisible applies to descendants only; this node is appended even when hidden.
		/// </summary>
		public List<NodeViewModel> GetDescendantsIncludingSelf(bool excludeInvisible = false, Predicate<NodeViewModel> predicate = null)
		{
			// Self comes last, after all descendants, when it matches the predicate.
			return GetDescendants(excludeInvisible, predicate).Concat(new List<NodeViewModel> { this }.Where(n => predicate == null || predicate(n))).ToList();
		}

		public List<T> GetDescendantsIncludingSelf<T>(bool excludeInvisible = false, Predicate<T> predicate = null) where T : NodeViewModel
		{
			// Passing this makes the overload below test this node for type T and the predicate.
			return GetDescendantsIncludingSelf(this, excludeInvisible, predicate);
		}

		/// <summary>
		/// Descendants are always taken from this instance; the given node only decides whether it
		/// is appended, and it is added only if it is of type T and matches the predicate.
		/// </summary>
		public List<T> GetDescendantsIncludingSelf<T>(NodeViewModel nodeViewModel, bool excludeInvisible = false, Predicate<T> predicate = null) where T : NodeViewModel
		{
			var descendants = GetDescendants(excludeInvisible, predicate);

			var node = nodeViewModel as T;

			if (node != null && (predicate == null || predicate(node)))
			{
				descendants.Add(node);
			}

			return descendants;
		}

		public T GetAncestor<T>() where T : NodeViewModel
		{
			// Returns the nearest ancestor of type T, or null when the root is reached without
			// finding one.
			if (Parent == null)
			{
				return default(T);
			}

			if (Parent is T)
			{
				return (T)Parent;
			}

			return Parent.GetAncestor<T>();
		}

		/// <summary>
		/// Ancestors come root-first and end at the parent. For R &gt; A &gt; B &gt; this, with R
		/// of type T, the result is R, A, B. With no T ancestor, every ancestor up to the root is
		/// included.
		/// </summary>
		public List<NodeViewModel> GetAncestorsUpTo<T>() where T : NodeViewModel
		{
			var ancestors = new List<NodeViewModel>();

			if (Parent == null)
			{
				return ancestors;
			}

			ancestors.Insert(0, Parent);

			if (!(Parent is T))
			{
				ancestors.InsertRange(0, Parent.GetAncestorsUpTo<T>());
			}

			return ancestors;
		}
	}
}
