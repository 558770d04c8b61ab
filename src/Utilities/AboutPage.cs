/*
 * Fills the current host's container with an about page: a link label built from one link entry, a
 * centered text label, and a zoomed picture loaded from ImageResources. It needs
 * ControlBase.CurrentHost() to return a host when called.
 */
using System.Drawing;
using System.Windows.Forms;
using Annotations;
using App.Codegen;
using Resources;

namespace Utilities
{
    public class AboutPage
    {
        public static void BuildPage()
        {
            LayoutContainer flow = ControlBase.CurrentHost().GetContainer();
            LinkLabel link = LinkLabelBuilder.BuildFromItems(new[] {new LinkEntry(StringTable.GetString89(), StringTable.GetString90(), StringTable.GetString91())}, false);
            link.TextAlign = ContentAlignment.TopCenter;
            
            flow.AddControl(link, 0);
            flow.AddControl(new Label
            {
                Text = StringTable.GetString92(),
                UseCompatibleTextRendering = true,
                TextAlign = ContentAlignment.TopCenter
            }, 0);
            flow.AddControl(new PictureBox()
            {
                Image = ImageResources.GetImage(),
                SizeMode = PictureBoxSizeMode.Zoom,
            });
        }
    }
}
