/*
 * A GroupBox laid out by an AutoSizeLayoutEngine around a LayoutContainer page. When wrapContent
 * is on, the page is nested inside a horizontal FlowLayout wrapper. That wrapper is created on the
 * first page and reused afterwards by clearing it and adding the new page. A wrapped page that
 * still has default padding gets 10, 30, 10, 0. Set wrapContent before SetPage, as the constructor
 * does, because the wrapper is built only on the first call. GetPage returns the last page passed
 * in, even when layout runs on the wrapper.
 */
using System.Windows.Forms;
using System.Windows.Forms.Layout;
using Annotations;

namespace App.Controls2;

public class PageGroupBox : GroupBox, ContainerBinding
{
	private AutoSizeLayoutEngine layoutEngine;

	private LayoutContainer content;

	private bool wrapContent;

	private LayoutContainer page;

	public LayoutContainer GetContent()
	{
		return content;
	}

	private void SetContent(LayoutContainer value)
	{
		content = value;
	}

	public bool GetWrapContent()
	{
		return wrapContent;
	}

	public void SetWrapContent(bool value)
	{
		wrapContent = value;
	}

	public LayoutContainer GetPage()
	{
		return page;
	}

	public void SetPage(LayoutContainer page)
	{
		if (page == null)
		{
			// A null page drops the engine, but content keeps the previous wrapper or page.
			layoutEngine = null;
		}
		else
		{
			if (GetWrapContent())
			{
				if (layoutEngine == null)
				{
					FlowLayout wrapper = new FlowLayout(LayoutDirection.Horizontal);
					wrapper.AddItem(new ContainerItem(page, 1, LabelAlignment.Expand));
					SetContent(wrapper);
					layoutEngine = new AutoSizeLayoutEngine(GetContent());
				}
				else
				{
					GetContent()?.ClearItems();
					GetContent()?.AddContainer(page);
				}
				// Padding is only filled in when the page has none, so padding set by the caller
				// is kept.
				if (page.Padding == default(Padding))
				{
					page.Padding = new Padding(10, 30, 10, 0);
				}
			}
			else if (layoutEngine == null)
			{
				SetContent(page);
				layoutEngine = new AutoSizeLayoutEngine(page);
			}
			else
			{
				layoutEngine.Container = page;
			}
			page.Host = this;
		}
		this.page = page;
	}

	public override LayoutEngine LayoutEngine => layoutEngine ?? base.LayoutEngine;

	public PageGroupBox(LayoutContainer page, bool wrapContent)
	{
		SetWrapContent(wrapContent);
		SetPage(page);
	}

	public PageGroupBox(LayoutDirection direction = LayoutDirection.Vertical, bool wrapContent = true)
		: this(new FlowLayout(direction), wrapContent)
	{
	}
}
