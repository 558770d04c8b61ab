/*
 * Visitor handed a layout container by LayoutContainer.AcceptVisitor.
 */
namespace Annotations
{
    public interface LayoutVisitor
    {
        void Visit(LayoutContainer container);
    }
}
