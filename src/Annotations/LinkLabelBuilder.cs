/*
 * Builds LinkLabel controls either from LinkEntry items laid out one per line, or by stripping
 * inline link markup from text. Each link's offset and length is recorded in Links with the target
 * as its data, and every label gets one shared click handler.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using Resources;

namespace Annotations
{
	public class LinkLabelBuilder
	{
		public static LinkLabel BuildFromItems(IEnumerable<LinkEntry> items, bool showLinkTargets = false)
		{
			LinkLabel linkLabel = new LinkLabel();
			StringBuilder stringBuilder = new StringBuilder();
			int position = 0;
			// AppendLine adds the platform's line ending, so position must skip it to stay aligned
			// with the text.
			int newLineLength = Environment.NewLine.Length;
			foreach (LinkEntry entry in items)
			{
				// An annotation, when set, follows the display text and is the link; otherwise the
				// target is shown and linked if showLinkTargets is set, else the display text
				// itself is linked. Display "Docs: " with annotation "here" links offset 6, length
				// 4, and position becomes 12.
				if (entry.Annotation != null)
				{
					stringBuilder.Append(entry.GetDisplayText());
					stringBuilder.AppendLine(entry.Annotation);
					linkLabel.Links.Add(position + entry.GetDisplayText().Length, entry.Annotation.Length, entry.GetLinkTarget());
					position += entry.GetDisplayText().Length + entry.Annotation.Length + newLineLength;
				}
				else if (showLinkTargets)
				{
					stringBuilder.Append(entry.GetDisplayText());
					stringBuilder.AppendLine(entry.GetLinkTarget());
					linkLabel.Links.Add(position + entry.GetDisplayText().Length, entry.GetLinkTarget().Length, entry.GetLinkTarget());
					position += entry.GetDisplayText().Length + entry.GetLinkTarget().Length + newLineLength;
				}
				else
				{
					stringBuilder.AppendLine(entry.GetDisplayText());
					linkLabel.Links.Add(position, entry.GetDisplayText().Length, entry.GetLinkTarget());
					position += entry.GetDisplayText().Length + newLineLength;
				}
			}
			linkLabel.Text = stringBuilder.ToString();
			LinkLabelLinkClickedEventHandler clickHandler;
			// The handler is created once and cached in a static field, so all labels share one
			// delegate.
			if ((clickHandler = LinkLabelBuilder.ClickHandlers.ClickHandler) == null)
			{
				clickHandler = (LinkLabelBuilder.ClickHandlers.ClickHandler = new LinkLabelLinkClickedEventHandler(WinFormsExtensions.OpenLink));
			}
			linkLabel.LinkClicked += clickHandler;
			return linkLabel;
		}

		public static LinkLabel BuildFromText(string text)
		{
			LinkLabelBuilder.MatchState matchState = new LinkLabelBuilder.MatchState();
			Regex regex = new Regex(StringTable.GetString6());
			LinkLabel linkLabel = new LinkLabel();
			matchState.offset = 0;
			matchState.links = linkLabel.Links;
			linkLabel.Text = regex.Replace(text, new MatchEvaluator(matchState.Evaluate));
			LinkLabelLinkClickedEventHandler clickHandler;
			if ((clickHandler = LinkLabelBuilder.ClickHandlers.ClickHandler) == null)
			{
				clickHandler = (LinkLabelBuilder.ClickHandlers.ClickHandler = new LinkLabelLinkClickedEventHandler(WinFormsExtensions.OpenLink));
			}
			linkLabel.LinkClicked += clickHandler;
			return linkLabel;
		}

		private sealed class MatchState
		{
			internal string Evaluate(Match match)
			{
				string value = match.Groups[1].Value;
				this.links.Add(match.Index + this.offset, value.Length, match.Groups[2].Value);
				// Group 1 is kept as the visible text and group 2 is the link data. match.Index
				// counts in the original text, so offset subtracts the markup removed so far: a
				// 20-character match showing 5 characters moves later link starts back by 15.
				this.offset -= match.Length - value.Length;
				return value;
			}

			public LinkLabel.LinkCollection links;

			public int offset;
		}

		private static class ClickHandlers
		{
			public static LinkLabelLinkClickedEventHandler ClickHandler;
		}
	}
}
