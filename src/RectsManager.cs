/*
 * Collects rectangles with intensities for each named effect during a frame and empties every list
 * after the attached camera renders.
 */
using UnityEngine;
using Evrerel.Interface;
using System.Collections.Generic;

public class RectsManager : MonoBehaviour {
	protected Dictionary<string, List<RectInfo>> effectRects = new Dictionary<string, List<RectInfo>>();	

	public void AddRect(string effect, Rect rect, float intensity) {
		if (!effectRects.ContainsKey(effect)) {
			effectRects[effect] = new List<RectInfo>();
		}
		
		effectRects[effect].Add(new RectInfo(rect.x, rect.y, rect.width, rect.height, intensity));
	}
	
	public void AddRangeRect(string effect, RectInfo[] r) {
		if (!effectRects.ContainsKey(effect)) {
			effectRects[effect] = new List<RectInfo>();
		}
		
		effectRects[effect].AddRange(r);
	}

	// Use this for initialization
	void Start () {
	
	}
	
	public List<RectInfo> GetRects(string name) {
		if (!effectRects.ContainsKey(name)) {
			// Unknown names return null, while a known effect whose rects were cleared returns its
			// stored list, now empty.
			return null;
		}
		return effectRects[name];
	}
	
	void OnPostRender() {
		// clear effect rect buffers
		foreach (KeyValuePair<string, List<RectInfo>> i in effectRects) {
			// Lists are cleared, not removed, so each effect key stays registered across frames.
			i.Value.Clear();
		}
	}
}
