using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport;

namespace Pelravel.Responder.Cad.ViewModels
{
	/// <summary>
	/// Describes the type of CAD comment cut line.
	/// </summary>
	public enum CadCommentCutlineType
	{
		/// <summary>
		/// This is just a placeholder to show that not all of the comments about the CAD
		/// incident/unit have been loaded.
		/// </summary>
		Partial,

		/// <summary>
		/// This placeholder shows that we have loaded all of the CAD comments about the CAD
		/// incident/unit.
		/// </summary>
		Full,

		/// <summary>
		/// This placeholder shows that we have loaded all of the CAD comments about the CAD
		/// incident/unit that require supervisor attention.
		/// </summary>
		Priority,
	}

	/// <summary>
	/// Describes the type of comment to help figure out how to display it.
	/// </summary>
	public enum CommentType
	{
		/// <summary>
		/// This is a group that shows the date for the comments below it.
		/// </summary>
		Date,

		/// <summary>
		/// This shows a comment from the user themselves.
		/// </summary>
		Mine,

		/// <summary>
		/// This shows a comment from somebody other than the user.
		/// </summary>
		Other,
	}

	/// <summary>
	/// Represents a grouping of one or more CAD comments.
	/// </summary>
	public interface ICadCommentGroupViewModel
	{
		/// <summary>
		/// Gets the first time that appears in the group.
		/// </summary>
		/// <remarks>For a date, this is the time that begins the given date. For comments, this
		/// is the comment time (stamped when it hits the server).</remarks>
		public DateTimeOffset FirstCommentTime { get; }

		/// <summary>
		/// Gets the type of comment.
		/// </summary>
		public CommentType CommentType { get; }
	}

	/// <summary>
	/// Captures a CAD comment or formatted placeholder (e.g. for a date).
	/// </summary>
	public interface ICadCommentViewModel : IDestructible
	{
		/// <summary>
		/// Gets the group that this comment is part of.
		/// </summary>
		ICadCommentGroupViewModel Group { get; }

		/// <summary>
		/// Gets when this CAD comment was entered.
		/// </summary>
		public DateTimeOffset WhenEntered { get; }

		/// <summary>
		/// Gets the type of comment.
		/// </summary>
		public CommentType CommentType { get; }
	}
}
