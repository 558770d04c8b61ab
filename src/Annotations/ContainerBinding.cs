/*
 * A control that hosts a layout container as its page (PageForm, PagePanel, PageTab,
 * PageGroupBox).
 */
namespace Annotations
{
    public interface ContainerBinding
    {
        LayoutContainer GetPage();

        void SetPage(LayoutContainer page);
    }
}
