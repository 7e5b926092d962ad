using System;
using System.Collections.Generic;

/// <summary>
/// The download queue's bookkeeping: the requests waiting, in order, and those running, each with
/// its id and group.
/// </summary>
public class WebRequestQueue
{
	private const string LOG_TAG = "[WebRequestQueue] ";

	public class Entry
	{
		public int _id;

		public DownloadRequest _request;

		public object _groupId;
	}

	private readonly List<Entry> _waiting = new List<Entry>();

	private readonly List<Entry> _running = new List<Entry>();

	private int _nextId;

	public List<Entry> _pWaiting => _waiting;

	public List<Entry> _pRunning => _running;

	/// <summary> Adds the request to the back of the queue, or to its front. </summary>
	public Entry Add(DownloadRequest request, object groupId, bool atFront)
	{
		Entry entry = new Entry { _id = ++_nextId, _request = request, _groupId = groupId };
		_waiting.Insert(atFront ? 0 : _waiting.Count, entry);
		return entry;
	}

	public void Start(Entry entry)
	{
		_waiting.Remove(entry);
		_running.Add(entry);
		entry._request.Begin();
	}

	/// <summary> Takes out every waiting or running entry that matches; returns them. </summary>
	public List<Entry> RemoveAll(Predicate<Entry> match)
	{
		List<Entry> removed = _waiting.FindAll(match);
		removed.AddRange(_running.FindAll(match));
		_waiting.RemoveAll(match);
		_running.RemoveAll(match);
		return removed;
	}

	/// <summary> Null, or an omitted [Optional] group (which comes as Type.Missing), means every group. </summary>
	public static bool IsEveryGroup(object groupId)
	{
		return groupId == null || groupId == Type.Missing;
	}

	public bool IsAnyInGroup(object groupId)
	{
		Predicate<Entry> inGroup = entry => IsEveryGroup(groupId) || Equals(entry._groupId, groupId);
		return _waiting.Exists(inGroup) || _running.Exists(inGroup);
	}
}
