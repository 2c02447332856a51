/*
 * Messages published when a form section is added or removed. Each message carries the form's root
 * node and the section id, and a removal also carries the id of the parent node.
 */
using Pelravel.Responder.Core.DataModel.Services.Form.Node;

namespace Pelravel.Responder.Core.DataModel.ViewModels.Form.Messages
{
	public abstract class BaseFormMessage
	{
		protected BaseFormMessage(IRootNode rootNode)
		{
			RootNode = rootNode;
		}

		public IRootNode RootNode { get; }
	}

	public class FormSectionAddedMessage : BaseFormMessage
	{
		public FormSectionAddedMessage(IRootNode rootNode, string sectionId) : base(rootNode)
		{
			SectionId = sectionId;
		}

		public string SectionId { get; }
	}

	public class FormSectionRemovedMessage : BaseFormMessage
	{
		public FormSectionRemovedMessage(IRootNode rootNode, string parentNodeId, string sectionId) : base(rootNode)
		{
			ParentNodeId = parentNodeId;
			SectionId = sectionId;
		}

		public string ParentNodeId { get; }

		public string SectionId { get; }
	}
}
