/*
 * Draws a plot of a sky object's altitude over a span of Julian dates. The plot has the altitude
 * curve, a mark at the current time, day-boundary lines with dates, night zones split by the Sun's
 * twilight crossings, rise, culmination and set tags, and altitude ticks. Apply stores the object
 * and span, clears the heights cached by DegToY, and runs UpdatePlot, which fills each layer in
 * turn. Marks, lines, zones and tags place a date at its fraction of the span times the control
 * width. The line, zone, tag and tick layers hide all their container's children first, reuse them
 * by index, and instantiate the prefab only when they run out.
 */
using System;
using System.Linq;
using UnityEngine;
using Evrerel;
using Evrerel.MathLib;
using Evrerel.Sky;
using Evrerel.StarWalk;

public class PlotControl : Evrerel.Interface.Control {
	/// <summary>
	/// A night zone narrower than this, in points, is not drawn.
	/// </summary>
	private const int MIN_NIGHT_ZONE_WIDTH = 10;
	/// <summary>
	/// Gap kept between neighbouring tags, in points.
	/// </summary>
	private const int MIN_DIST_BETWEEN_TAGS = 5;
	/// <summary>
	/// The curve has POINTS_COUNT + 1 samples, counting both ends.
	/// </summary>
	private const int POINTS_COUNT = 100;
	private const int HORIZONTAL_AXIS_SHIFT = 0;
	/// <summary>
	/// Space kept at the top and bottom of the plot, in points; DegToY and LinePoints both take it
	/// off the half height.
	/// </summary>
	private const int VERTICAL_INSET = 22;
	private const int NAUTICAL_TWILIGHT_DEGREE = -6;
	private const int TAGS_LEFT_INSET = 20;

	[SerializeField] PlaneLineMesh planeLineMesh = null;
	[SerializeField] Evrerel.Interface.Sprite point = null;
	[SerializeField] Evrerel.Interface.Sprite horizontalAxis = null;
	[SerializeField] Transform midnightLineTransform = null;
	[SerializeField] Evrerel.Interface.Control midnightLinePrefab = null;
	[SerializeField] Transform nightZonesTransform = null;
	[SerializeField] Evrerel.Interface.Control nightZonePrefab = null;
	[SerializeField] Transform tagTransform = null;
	[SerializeField] Evrerel.Interface.Control tagPrefab = null;
	[SerializeField] Transform ticksTransform = null;
	[SerializeField] Evrerel.Interface.Control ticksPrefab = null;

	SkyObject selectedObject;
	double fromJD, toJD;

	/// <summary>
	/// Cached the first time DegToY runs and reset by each Apply, so a change of control height
	/// takes effect on the next plot.
	/// </summary>
	float? heightAboveHorisonLine;
	float? heightBelowHorisonLine;

	/// <summary>
	/// Returns without drawing when planeLineMesh is unassigned. LinePoints throws for a null
	/// object or when toJD is not after fromJD.
	/// </summary>
	public void Apply(SkyObject skyObject, double fromJD, double toJD) {
		if(!planeLineMesh) { return; }

		selectedObject = skyObject;
		this.fromJD = fromJD;
		this.toJD = toJD;
		heightAboveHorisonLine = heightBelowHorisonLine = null;
		UpdatePlot();
	}

	public void UpdateLineColor() {
		// Both colours are written only when the style's colour differs from the current line
		// colour.
		Color color = Styles.Instance.ColorByKey("VisibleTonightPlotLineColor");
		if(planeLineMesh.lineColor != color) {
			planeLineMesh.dotColor = color;
			planeLineMesh.lineColor = color;
		}
	}

	void UpdatePlot() {
		double nowJD = TimeUtils.GetNowJD();
		IndexedDeque<Vector3D> linePoints = LinePoints(selectedObject, fromJD, toJD);
		// Fraction of the span that has elapsed, times the last index. For example, now at 25% of
		// the span with 101 points gives 25, the sample at that time; the index is then
		// clamped so a "now" outside the span sticks to an end point.
		float targetIndex = (float)((nowJD - fromJD) / (toJD - fromJD) * (linePoints.Count - 1));
		int closestPointIndex = Mathf.Clamp(Mathf.RoundToInt(targetIndex), 0, linePoints.Count - 1);

		// GenerateMesh gets the curve, the index nearest now, that point, and its projection onto
		// y = 0.
		planeLineMesh.GenerateMesh(
			linePoints, 
			closestPointIndex, 
			0, 
			POINTS_COUNT, 
			linePoints[closestPointIndex], 
			new Vector3D(linePoints[closestPointIndex].x, 0, 0));

		if(horizontalAxis) {
			// Centres the horizontal axis sprite on the 0° line.
			horizontalAxis.BorderMin.y = DegToY(0) - horizontalAxis.DesignSize.y / 2;
		}

		SetSkyObjectMark(selectedObject, TimeUtils.GetNowJD(), fromJD, toJD);

		SetMidnightLines(fromJD, toJD);

		SetNightZones(fromJD, toJD);

		SetTags(selectedObject, fromJD, toJD);

		SetTicks();
	}

	void SetSkyObjectMark(SkyObject skyObject, double nowJD, double fromJD, double toJD) {
		if(!point) { return; }

		Vector2 normalSize = get_size(true);
		// x is the elapsed fraction of the span times the width, less half the mark's width to
		// centre it; with a width of 300 and now halfway through, the centre lands at 150. y is
		// the altitude at now, passed through DegToY.
		point.BorderMin.x = Convert.ToSingle((nowJD - fromJD) * normalSize.x / (toJD - fromJD)) -
			point.DesignSize.x / 2;
		point.BorderMin.y = DegToY((float)skyObject.GetAltitude(nowJD, SkyCore.navigator)) -
			point.DesignSize.y / 2;
	}

	IndexedDeque<Vector3D> LinePoints(SkyObject obj, double fromJD, double toJD) {
		if(obj == null) { throw new Exception("Provide sky object"); }
		if(toJD <= fromJD) { throw new Exception(string.Format("Invalid time interval: {0} -> {1}", fromJD, toJD)); }

		IndexedDeque<Vector3D> ret = new IndexedDeque<Vector3D>();
		// The curve uses coordinates centred on the control, with x running from -halfWidth to
		// +halfWidth.
		float halfWidth = get_size(false).x / 2;
		float halfHeight = get_size(false).y / 2 - VERTICAL_INSET * PixelScale;

		for(int i = 0; i <= POINTS_COUNT; i++) {
			// Samples are evenly spaced in time; with a control 400 wide, sample 50 of 100 sits at
			// x = 0 and at the span's midpoint.
			double jd = fromJD + (toJD - fromJD) / POINTS_COUNT * i;
			double degree = obj.GetAltitude(jd, SkyCore.navigator);
			// Altitude ±90° maps to ±halfHeight, which is already reduced by the inset.
			ret.AddLast(new Vector3D(-halfWidth + i * 2 * halfWidth / POINTS_COUNT, degree / 90 * halfHeight + HORIZONTAL_AXIS_SHIFT * PixelScale, 0));
		}

		return ret;
	}

	void SetMidnightLines(double fromJD, double toJD) {
		if(!midnightLinePrefab || !midnightLineTransform) { return; }

		// The first line is the day boundary one day after the start of the day containing fromJD,
		// and further lines follow one day apart while they fall before toJD.
		double currentJD = TimeUtils.StartOfDay(fromJD) + 1;
		int counter = 0;
		float viewWidth = get_size(true).x;

		foreach(Transform dayChild in midnightLineTransform) {
			dayChild.gameObject.SetActive(false);
		}

		string[] calendar = new string[] { "JAN", "FEB", "MAR", "APR", "MAY", "JUN", "JUL", "AUG", "SEP", "OCT", "NOV", "DEC" };
		while(currentJD < toJD) {
			Evrerel.Interface.Control child = counter >= midnightLineTransform.childCount ?
				Instantiate(midnightLinePrefab, midnightLineTransform).GetComponent<Evrerel.Interface.Control>() :
				midnightLineTransform.GetChild(counter).GetComponent<Evrerel.Interface.Control>();

			child.BorderMin.x = Convert.ToSingle((currentJD - fromJD) * viewWidth / (toJD - fromJD));
			Evrerel.Interface.SpriteText[] children = child.GetComponentsInChildren<Evrerel.Interface.SpriteText>().ToArray();

			// Shifting by the local zone offset and stepping back 0.01 day lands just before the
			// boundary, so currentDay is the day that ends at this line and nextDay is the one
			// that begins there.
			DateTime currentDay = TimeUtils.JDToUTC(currentJD + (TimeUtils.LocalZoneHour(currentJD) / 24f) - 0.01);
			DateTime nextDay = currentDay.AddDays(1);
			// Each line child needs at least two SpriteText components; the left label stays empty
			// on the first line, and the right one names the next day.
			children[0].Text = counter > 0 ? Localization.Localize("CALENDAR_" + calendar[currentDay.Month - 1]).ToUpperInvariant() + " " + currentDay.Day : string.Empty;
			children[1].Text = Localization.Localize("CALENDAR_" + calendar[nextDay.Month - 1]).ToUpperInvariant() + " " + nextDay.Day;

			currentJD += 1;
			counter++;
			child.SetActive(true);
		}
	}

	void SetNightZones(double fromJD, double toJD) {
		if(!nightZonePrefab || !nightZonesTransform) { return; }

		double currentJD = fromJD;
		int counter = 0;
		float viewWidth = get_size(true).x;

		foreach(Transform dayChild in nightZonesTransform) {
			dayChild.gameObject.SetActive(false);
		}

		// Night zones come from the Sun's rise and set times; a rise time of 0 from the first
		// query ends the method with every zone hidden.
		SkyObject SkyObject = SkyCore.objects.SkyObjectByTag("Sun");
		double sunRise = SkyObject.GetRiseTime(currentJD, SkyCore.navigator);
		double sunSet = SkyObject.GetSetTime(currentJD, SkyCore.navigator);

		if(sunRise == 0) {
			return;
		}

		// If fromJD is already past that day's sunrise, the first night ends at the next day's
		// sunrise; otherwise it begins at the previous day's sunset, so each zone runs from a
		// sunset to the sunrise that follows it.
		if(currentJD > sunRise) {
			currentJD += 1;
			sunRise = SkyObject.GetRiseTime(currentJD, SkyCore.navigator);
		}
		else {
			sunSet = SkyObject.GetSetTime(currentJD - 1, SkyCore.navigator);
		}

		while(sunSet < toJD) {
			float nZoneBorderMinX = Convert.ToSingle((sunSet - fromJD) * viewWidth / (toJD - fromJD));
			float nZoneBorderMaxX = Convert.ToSingle((sunRise - fromJD) * viewWidth / (toJD - fromJD));
			//midnight sun 
			if(nZoneBorderMaxX - nZoneBorderMinX > MIN_NIGHT_ZONE_WIDTH) {
				// Only zones that are drawn advance counter, so the pooled children stay
				// contiguous.
				Evrerel.Interface.Control child = counter >= nightZonesTransform.childCount ?
					Instantiate(nightZonePrefab, nightZonesTransform).GetComponent<Evrerel.Interface.Control>() :
					nightZonesTransform.GetChild(counter).GetComponent<Evrerel.Interface.Control>();

				child.BorderMin.x = nZoneBorderMinX;
				child.DesignSize.x = nZoneBorderMaxX - nZoneBorderMinX;
				// midnight is the time GetMaximalRiseTime returns between this sunset and sunrise
				// with direction -1. Its altitude decides how the zone's three sprites divide, and
				// their BorderMin values are measured from the zone's left edge.
				double midnight = SkyObject.GetMaximalRiseTime(SkyCore.navigator, sunSet, sunRise, -1);
				double midnightSectAlt = SkyObject.GetAltitude(midnight, SkyCore.navigator);
				float midnightX = Convert.ToSingle((midnight - fromJD) * viewWidth / (toJD - fromJD));
				Evrerel.Interface.Sprite[] sprites = child.GetComponentsInChildren<Evrerel.Interface.Sprite>();
				Evrerel.Interface.Sprite leftPart = sprites[0];
				Evrerel.Interface.Sprite middlePart = sprites[1];
				Evrerel.Interface.Sprite rightPart = sprites[2];
				//astro twilight
				if(midnightSectAlt < NAUTICAL_TWILIGHT_DEGREE) {
					// When the Sun goes below NAUTICAL_TWILIGHT_DEGREE, the middle sprite spans
					// from the downward crossing of that altitude to the upward one, and the side
					// sprites fill the rest.
					double astroTwilightSet = SkyObject.GetCrossTime(SkyCore.navigator, NAUTICAL_TWILIGHT_DEGREE, -1, sunSet, midnight, SkyObject.RiseSetCorrection, 4.6296296296296296e-06);
					double astroTwilightRise = SkyObject.GetCrossTime(SkyCore.navigator, NAUTICAL_TWILIGHT_DEGREE, 1, midnight, sunRise, SkyObject.RiseSetCorrection, 4.6296296296296296e-06);
					float astroTwilightSetX = Convert.ToSingle((astroTwilightSet - fromJD) * viewWidth / (toJD - fromJD));
					float astroTwilightRiseX = Convert.ToSingle((astroTwilightRise - fromJD) * viewWidth / (toJD - fromJD));
					leftPart.DesignSize.x = astroTwilightSetX - nZoneBorderMinX;
					middlePart.BorderMin.x = astroTwilightSetX - nZoneBorderMinX;
					middlePart.DesignSize.x = astroTwilightRiseX - astroTwilightSetX;
					rightPart.BorderMin.x = astroTwilightRiseX - nZoneBorderMinX;
					rightPart.DesignSize.x = nZoneBorderMaxX - astroTwilightRiseX;
				}
				else {
					// Otherwise the middle sprite is empty and the zone splits at midnight.
					leftPart.DesignSize.x = midnightX - nZoneBorderMinX;
					middlePart.DesignSize.x = 0;
					rightPart.BorderMin.x = midnightX - nZoneBorderMinX;
					rightPart.DesignSize.x = nZoneBorderMaxX - midnightX;
				}

				counter++;
				child.SetActive(true);
			}

			// Moves to the next night: the set for currentJD, then currentJD advances a day and
			// the rise for that day is taken.
			sunSet = SkyObject.GetSetTime(currentJD, SkyCore.navigator);
			currentJD += 1;
			sunRise = SkyObject.GetRiseTime(currentJD, SkyCore.navigator);
		}
	}

	void SetTags(SkyObject skyObject, double fromJD, double toJD) {
		if(!tagPrefab || !tagTransform) { return; }

		// day is increased before use, so the passes run from fromJD - 1 up to just below toJD + 2
		// and include nights that overlap either edge of the span.
		double day = fromJD - 2;
		int currentTag = 0;

		// minTagX is the leftmost x the next tag may use; drawTag pushes it right after each tag
		// it draws, starting from TAGS_LEFT_INSET.
		float minTagX = TAGS_LEFT_INSET;

		Vector2 normalSize = get_size(true);
		float width = normalSize.x;
		float height = normalSize.y;

		string[] strTags = new string[] { "Rise", "Culmination", "Set" };
		string[] localizedTags = strTags.Select(x => Localization.Localize(x).ToUpperInvariant()).ToArray();
		// Label widths are measured with the tag prefab's own SpriteText.
		float[] localizedTagsLengths = localizedTags.Select(x => tagPrefab.GetComponentInChildren<Evrerel.Interface.SpriteText>().GetTextWidth(x)).ToArray();
		// Room needed for all three tags centred on their times: the full culmination label, half
		// of each outer label and two gaps. With widths 40, 80 and 30 and a gap of 5, this is 10 +
		// 80 + 20 + 15 = 125, and twoTagsLenght is 5 + 20 + 15 = 40.
		float allTagsLenght = 2 * MIN_DIST_BETWEEN_TAGS + localizedTagsLengths[1] + localizedTagsLengths[0] / 2 + localizedTagsLengths[2] / 2;
		float twoTagsLenght = MIN_DIST_BETWEEN_TAGS + localizedTagsLengths[0] / 2 + localizedTagsLengths[2] / 2;

		Func<double, float> getX = (_jd) => { return Convert.ToSingle((_jd - fromJD) * width / (toJD - fromJD)); };

		Func<int, double, float, Evrerel.Interface.SpriteText.HorizontalAlignment, Evrerel.Interface.Control> drawTag = (type, _jd, posX, alignment) => {

			// Tags whose x falls outside the plot are skipped without using a pooled child or
			// moving minTagX.
			if(posX < 0 || posX > width) {return null;}

			Evrerel.Interface.Control child = currentTag >= tagTransform.childCount ?
			Instantiate(tagPrefab, tagTransform).GetComponent<Evrerel.Interface.Control>() :
			tagTransform.GetChild(currentTag).GetComponent<Evrerel.Interface.Control>();

			child.BorderMin.x = posX;
			// Tags start at half the control's height and are VERTICAL_INSET shorter than the half
			// above it.
			child.BorderMin.y = height / 2;
			child.DesignSize.y = height / 2 - VERTICAL_INSET;

			Evrerel.Interface.SpriteText[] children = child.GetComponentsInChildren<Evrerel.Interface.SpriteText>().ToArray();
			children[0].Text = localizedTags[type];
			children[1].Text = FormatUtils.FormatTime(_jd);
			foreach(Evrerel.Interface.SpriteText st in children) {
				st.horizontalAlignment = alignment;
				st.UpdateMesh();
			}

			currentTag++;
			child.SetActive(true);

			// Centred tags advance minTagX by half their label, left-aligned ones by the whole
			// label, and right-aligned ones by the gap alone.
			float advance = MIN_DIST_BETWEEN_TAGS;
			if(alignment == Evrerel.Interface.SpriteText.HorizontalAlignment.Center) { advance += localizedTagsLengths[type] / 2; }
			else if(alignment == Evrerel.Interface.SpriteText.HorizontalAlignment.Left) { advance += localizedTagsLengths[type]; }

			minTagX = Mathf.Max(minTagX, posX + advance);
			return child;
		};

		foreach(Transform dayChild in tagTransform) {
			dayChild.gameObject.SetActive(false);
		}

		while(day < toJD + 1) {
			day += 1;
			double riseTime = skyObject.GetRiseTime(day, SkyCore.navigator);
			double setTime = skyObject.GetSetTime(day, SkyCore.navigator);
			// A set before the rise belongs to the previous pass, so the next day's set is taken.
			if(setTime <= riseTime) { setTime = skyObject.GetSetTime(day + 1, SkyCore.navigator); }

			// With no rise time, or still no set after the rise, only the culmination over the day
			// is tagged, and only if its label fits between minTagX and the right edge.
			if(riseTime == 0 || setTime <= riseTime) {
				double culminationTime = skyObject.GetMaximalRiseTime(SkyCore.navigator, day, day + 1, 1);
				float culminationX = getX(culminationTime);
				if(culminationX >= minTagX + localizedTagsLengths[1] / 2 && culminationX <= width - localizedTagsLengths[1] / 2) {
					drawTag(1, culminationTime, culminationX, Evrerel.Interface.SpriteText.HorizontalAlignment.Center);
				}
				continue;
			}
			double culminationTimeX = skyObject.GetMaximalRiseTime(SkyCore.navigator, riseTime, setTime, 1);

			double[] tags = new double[] { riseTime, culminationTimeX, setTime };
			float[] tagsX = new float[] { getX(riseTime), getX(culminationTimeX), getX(setTime) };

			// The day is skipped when the set label would start before minTagX or the rise label
			// would run past the right edge.
			if(tagsX[2] < minTagX + localizedTagsLengths[2] / 2 || tagsX[0] > width - localizedTagsLengths[0] / 2) {continue;}
			//время выхода появляется за пределами поля, но хотя бы может влезть время кульминации слева
			else if(tagsX[0] < minTagX + localizedTagsLengths[0] / 2) {
				// Culmination is added only when its label fits after minTagX and clears the set
				// label by at least the gap.
				if(tagsX[1] >= minTagX + localizedTagsLengths[1] / 2 && tagsX[2] - tagsX[1] > localizedTagsLengths[2] / 2 + localizedTagsLengths[1] / 2 + MIN_DIST_BETWEEN_TAGS) {
					drawTag(1, tags[1], tagsX[1], Evrerel.Interface.SpriteText.HorizontalAlignment.Center);
				}
				drawTag(2, tags[2], tagsX[2], Evrerel.Interface.SpriteText.HorizontalAlignment.Center);
			}
			//время заката появляется за пределами поля, но хотя бы может влезть время кульминации справа
			else if(tagsX[2] > width - localizedTagsLengths[2] / 2) {
				drawTag(0, tags[0], tagsX[0], Evrerel.Interface.SpriteText.HorizontalAlignment.Center);
				if(tagsX[1] <= width - localizedTagsLengths[1] / 2 && tagsX[1] - tagsX[0] > localizedTagsLengths[1] / 2 + localizedTagsLengths[0] / 2 + MIN_DIST_BETWEEN_TAGS) {
					drawTag(1, tags[1], tagsX[1], Evrerel.Interface.SpriteText.HorizontalAlignment.Center);
				}
			}
			//все время выхода и заката видно
			else {
				//но кульмианции нету
				if(tagsX[2] - tagsX[0] < MIN_DIST_BETWEEN_TAGS) {
					// Rise and set closer than the gap collapse to the set tag alone.
					drawTag(2, tags[2], tagsX[2], Evrerel.Interface.SpriteText.HorizontalAlignment.Center);
				}
				else if(tagsX[2] - tagsX[0] < allTagsLenght) {
					//разница между временами меньше чем между двумя и минимальным отступом между временем и краями
					if(tagsX[2] - tagsX[0] < twoTagsLenght) {
						//нельзя влезть слева
						if(tagsX[0] - localizedTagsLengths[0] < minTagX) {
							//двигаем влево
							drawTag(2, tags[2], tagsX[2], Evrerel.Interface.SpriteText.HorizontalAlignment.Center);
						}
						else if(tagsX[2] + localizedTagsLengths[2] > width) {
							//двигаем направо
							drawTag(0, tags[0], tagsX[0], Evrerel.Interface.SpriteText.HorizontalAlignment.Center);
						}
						else {
							//смещаем обе симметрично
							drawTag(2, tags[2], tagsX[2], Evrerel.Interface.SpriteText.HorizontalAlignment.Left);
							// Set is drawn left-aligned and rise right-aligned, so the two labels
							// extend away from each other.
							drawTag(0, tags[0], tagsX[0], Evrerel.Interface.SpriteText.HorizontalAlignment.Right);
						}
					}
					else {
						// Between twoTagsLenght and allTagsLenght apart, rise and set fit, but
						// culmination is dropped.
						drawTag(0, tags[0], tagsX[0], Evrerel.Interface.SpriteText.HorizontalAlignment.Center);
						drawTag(2, tags[2], tagsX[2], Evrerel.Interface.SpriteText.HorizontalAlignment.Center);
					}
				}
				else {
					// Wide enough for all three tags.
					drawTag(0, tags[0], tagsX[0], Evrerel.Interface.SpriteText.HorizontalAlignment.Center);
					drawTag(1, tags[1], tagsX[1], Evrerel.Interface.SpriteText.HorizontalAlignment.Center);
					drawTag(2, tags[2], tagsX[2], Evrerel.Interface.SpriteText.HorizontalAlignment.Center);
				}
			}
		}
	}

	void SetTicks() {
		if(!ticksPrefab || !ticksTransform) { return; }

		foreach(Transform dayChild in ticksTransform) {
			dayChild.gameObject.SetActive(false);
		}

		int currentTick = 0;
		// Ticks sit at -90°, 0° and 90°, each centred on its DegToY height.
		int[] degrees = new int[] { -90, 0, 90 };
		foreach(int degree in degrees) {
			Evrerel.Interface.Control child = currentTick >= ticksTransform.childCount ?
				Instantiate(ticksPrefab, ticksTransform).GetComponent<Evrerel.Interface.Control>() :
				ticksTransform.GetChild(currentTick).GetComponent<Evrerel.Interface.Control>();

			child.BorderMin.y = DegToY(degree) - child.DesignSize.y / 2;
			child.GetComponentInChildren<Evrerel.Interface.SpriteText>().Text = degree + "°";

			child.SetActive(true);
			currentTick++;
		}
	}

	/// <summary>
	/// Maps altitude to y, from the bottom at -90° to the top at 90°. With half height H and inset
	/// I, 0° gives H, 90° gives 2H, and -90° gives 2I. The isInPoints flag only matters on the
	/// first call after Apply, because the result is cached after that.
	/// </summary>
	float DegToY(float degree, bool isInPoints = true) {
		float ps = isInPoints ? 1 : Utils.PixelScale(1);

		if(!heightAboveHorisonLine.HasValue || !heightBelowHorisonLine.HasValue) {
			float halfHeight = get_size(isInPoints).y / 2;
			heightAboveHorisonLine = halfHeight + VERTICAL_INSET * ps;
			heightBelowHorisonLine = halfHeight - VERTICAL_INSET * ps;
		}

		// With a half height of 100 and VERTICAL_INSET 22, 90° gives 178, 0° gives 100 and -90°
		// gives 22.
		return (degree / 90) * heightBelowHorisonLine.Value + heightBelowHorisonLine.Value + VERTICAL_INSET * ps;
	}
}
