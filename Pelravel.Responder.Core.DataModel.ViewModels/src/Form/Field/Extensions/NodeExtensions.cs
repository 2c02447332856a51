/*
 * Walks from a node, itself included, up through its ancestors and counts list field items whose
 * parent is not a list section. It returns that count modulo 2: two such items give 0 and three
 * give 1, so the result alternates with nesting depth.
 */
using Pelravel.Responder.Core.DataModel.Services.Form;
using Pelravel.Responder.Core.DataModel.Services.Form.Field;
using Pelravel.Responder.Core.DataModel.Services.Form.Node;
using Pelravel.Responder.Core.DataModel.Services.Form.Section;

namespace Pelravel.Responder.Core.DataModel.ViewModels.Form.Field.Extensions
{
    public static class NodeExtensions
    {
        public static int CalculateNodeNestingLevel(this INode node)
        {
            var level = 0;

            while (node != null)
            {
                if (node is IListFieldItem &&
                   !(node.ParentNode is IListSection))
                {
                    level++;
                }

                node = node.ParentNode;
            }

            return level % 2;
        }
    }
}
