using System.Collections.Generic;

/// <summary>
/// An item of the online news, as the news feed gives it: a title and its links.
/// </summary>
public class OnlineNewsItem
{
	public string Title { get; private set; }
	public List<OnlineNewsLink> Links { get; private set; }

	/// <summary>
	/// links are (name, url) pairs; those that make no link are left out.
	/// </summary>
	public OnlineNewsItem(string title, IEnumerable<KeyValuePair<string, string>> links)
	{
		Title = title;
		Links = new List<OnlineNewsLink>();
		foreach (var pair in links)
		{
			OnlineNewsLink link = OnlineNewsLink.CreateForURL(this, pair.Key, pair.Value);
			if (link != null)
			{
				Links.Add(link);
			}
		}
	}
}
