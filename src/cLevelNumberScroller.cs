/*
 * Shows a horizontal strip of level numbers that starts on one level and, after a delay, scrolls
 * smoothly to a later one, enlarging and tinting whichever number is nearest the screen centre.
 * Setup must run first: it builds the text elements at fixed spacing and sizes the content so that
 * element i sits at normalized scroll position i/(count-1). PlayFromLevel fills in the numbers,
 * jumps to the start index and arms a timer. Update counts that timer down, calls ScrollToIndex,
 * eases the ScrollRect toward the target, plays a tick whenever the nearest element changes, and
 * restyles and culls every element each frame.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class cLevelNumberScroller : MonoBehaviour {
	public ScrollRect m_ScrollRect;
	private RectTransform m_ScrollRectRectTransform;
	public Transform m_ContentHolder;
	private RectTransform m_ContentHolderRectTransform;

	[Space]
	public TextMeshProUGUI m_TextPrefab;
	private TextMeshProUGUI[] m_ElementTexts;
	/// <summary>
	/// Duration in seconds of the eased scroll; PlayFromLevel recomputes it from how many numbers
	/// are shown.
	/// </summary>
	private float m_fSnapSpeed = 4f;
	private float m_fSnapSpeedTimer;
	private int m_nLastNearestIndex;
	private int m_nDragStartNearest;
	/// <summary>
	/// Stays -1 until an index is first set or snapped to.
	/// </summary>
	private int m_nTargetIndex = -1;
	private float m_fStartSnapSpeed = 200f;
	private float m_fTargetH;

	public int m_nElementCount = 20;
	public int m_nPaddingElements = 2;

	[Space]
	public float m_fSpacing = 200f;
	private float m_fTotalWidth;
	public float m_fSmallScale = 0.4f;
	public float m_fLargeScale = 1f;
	public float m_fScalePercentage = 0.4f;
	private bool m_bIsSetup;
	private bool m_bLerpH;
	private bool m_bStartedSnap;
	/// <summary>
	/// Set by SetScrollIndex so the nearest-index change caused by that instant jump plays no
	/// sound.
	/// </summary>
	private bool m_bInstantSet;

	[Header("Scrolling")]
	public float m_fScrollTimeMin = 0.5f;
	public float m_fScrollTimeMax = 3f;
	private float m_fScrollTimer;
	public float m_fScrollDelay = 1f;
	private int m_nEndIndex;
	
	[Header("Text Colours")]
	public Color m_DefaultColor = new Color(0.1f, 0.4f, 0.7f);
	public Color m_TargetColor = new Color(0.7f, 0.4f, 0.1f);
	/// <summary>
	/// Filled in Awake with the property IDs of the TextMeshPro material colours that are tinted
	/// per element.
	/// </summary>
	private int m_OutlineColorID = -1;
	private int m_UnderlayColorID = -1;
	/// <summary>
	/// Bitmask with bit i set while element i may carry a non-default tint, so the reset to default
	/// colours is applied once rather than on every frame.
	/// </summary>
	private int m_nColorFlags;
	
	void Awake() {
		m_OutlineColorID = Shader.PropertyToID("_OutlineColor");
		m_UnderlayColorID = Shader.PropertyToID("_UnderlayColor");
	}
	
	void Update() {
		// Until Setup has built the elements, m_ElementTexts is null and nothing may run.
		if ( !m_bIsSetup ) {
			return;
		}
		
		if ( m_fScrollTimer > 0f ) {
			m_fScrollTimer -= Time.deltaTime;
			if ( m_fScrollTimer <= 0f ) {
				ScrollToIndex( m_nEndIndex );
			}
		}
		
		int nearest = FindNearest();
		if ( nearest != m_nLastNearestIndex ) {
			m_nLastNearestIndex = nearest;
			if ( !m_bInstantSet ) {
				cAudioManager.GetInstance().TryPlaySound( cAudioManager.eSound.HOMERUN_METER_FILL, null, true, true );
			} else {
				// The first change after an instant jump only clears the flag, so that jump is
				// silent.
				m_bInstantSet = !m_bInstantSet;
			}
		}
		
		if ( m_bLerpH ) {
			m_fSnapSpeedTimer += Time.deltaTime;
			// The start value is re-read every frame, so the easing compounds; p reaches 1 after
			// m_fSnapSpeed seconds, when SmoothStep returns the target exactly and the
			// Approximately check ends the lerp.
			float p = Mathf.Clamp01(m_fSnapSpeedTimer / m_fSnapSpeed);
			m_ScrollRect.horizontalNormalizedPosition = Mathf.SmoothStep(m_ScrollRect.horizontalNormalizedPosition, m_fTargetH, p);
			if ( Mathf.Approximately(m_ScrollRect.horizontalNormalizedPosition, m_fTargetH) ) {
				m_bLerpH = false;
			}
		} else if ( !m_bStartedSnap ) {
			// Once a free scroll slows below m_fStartSnapSpeed it snaps to an element, except at
			// either end, where the nearest index is only recorded.
			if ( Mathf.Abs(m_ScrollRect.velocity.x) < m_fStartSnapSpeed ) {
				if ( m_ScrollRect.horizontalNormalizedPosition > 0f && m_ScrollRect.horizontalNormalizedPosition < 1f ) {
					StartSnap();
				} else {
					m_nTargetIndex = nearest;
				}
			}
		}
		
		int screenWidth = Screen.width;
		int screenHeight = Screen.height;
		Transform iT = null;
		Camera uiCamera = cMasterManager.GetInstance().m_UIManager.m_UICamera;
		for ( int i = 0; i < m_nElementCount; i++ ) {
			TextMeshProUGUI iText = m_ElementTexts[i];
			iT = iText.transform;
			
			float screenX = uiCamera.WorldToScreenPoint(iT.position).x;
			// After the division, dist is 0 at the screen centre and 1 at either edge.
			float dist = Mathf.Abs(screenX - screenWidth * 0.5f);
			dist /= screenWidth * 0.5f;
			
			if ( dist >= m_fScalePercentage ) {
				iT.localScale = Vector3.one * m_fSmallScale;
				if ( (m_nColorFlags & (1<<i)) != 0 ) {
					m_ElementTexts[i].materialForRendering.SetColor(m_OutlineColorID, m_DefaultColor);
					m_ElementTexts[i].materialForRendering.SetColor(m_UnderlayColorID, m_DefaultColor);
					m_nColorFlags &= ~(1<<i);
				}
			} else {
				// With the defaults, dist 0.2 gives ratio 1 - 0.2/0.4 = 0.5, which SmoothStep
				// leaves at 0.5, so the scale is 0.7 and the colour is halfway between default and
				// target.
				float ratio = 1f - dist / m_fScalePercentage;
				ratio = Mathf.SmoothStep(0f, 1f, ratio);
				float s = Mathf.Lerp(m_fSmallScale, m_fLargeScale, ratio);
				iT.localScale = Vector3.one * s;
				Color col = Color.Lerp(m_DefaultColor, m_TargetColor, ratio);
				m_ElementTexts[i].materialForRendering.SetColor(m_OutlineColorID, col);
				m_ElementTexts[i].materialForRendering.SetColor(m_UnderlayColorID, col);
				m_nColorFlags |= (1<<i);
			}
			
			Vector2 screenPoint = uiCamera.WorldToScreenPoint(iT.position);
			const float checkOffset = 10f;
			float xLimitMin = 0f + checkOffset;
			float xLimitMax = Screen.width - checkOffset;
			// Elements within 10 pixels of a screen edge are hidden; elsewhere visibility follows
			// whether the element lies inside the ScrollRect's rectangle.
			if ( screenPoint.x >= xLimitMin && screenPoint.x <= xLimitMax ) {
				bool bInsideScrollRect = RectTransformUtility.RectangleContainsScreenPoint(m_ScrollRectRectTransform, screenPoint, uiCamera);
				if ( iText.gameObject.activeInHierarchy != bInsideScrollRect ) {
					iText.gameObject.SetActive(bInsideScrollRect);
				}
			} else {
				iText.gameObject.SetActive(false);
			}
		}
	}
	
	/// <summary>
	/// Writes the numbers into the elements, starting m_nPaddingElements before fromLevel and
	/// blanking any level below 1. Example with padding 2 and 20 elements, 5 to 8: diff 3,
	/// displayCount 8, elements 0-7 show 3 to 10, the start index 2 shows 5 and the end index 5
	/// shows 8.
	/// </summary>
	public void PlayFromLevel(int fromLevel, int toLevel) {
		int diff = toLevel - fromLevel;
		int displayCount = m_nPaddingElements * 2 + 1 + diff;
		int index = m_nPaddingElements;
		
		int endIndex = m_nElementCount - 1;
		if ( diff == 0 ) {
		for ( int i = 0; i < m_nPaddingElements * 2 + 1; i++ ) {
			m_ElementTexts[i].gameObject.SetActive(true);
			int iLevel = i + fromLevel - m_nPaddingElements;
			if ( iLevel < 1 ) {
				m_ElementTexts[i].SetText(string.Empty);
			} else {
				m_ElementTexts[i].SetText(iLevel.ToString());
			}
		}
			endIndex = index;
		} else if ( displayCount > m_nElementCount ) {
			for ( int i = 0; i < m_nElementCount; i++ ) {
				m_ElementTexts[i].gameObject.SetActive(true);
				int iLevel = fromLevel + i - m_nPaddingElements;
				// When the whole range does not fit, the second half counts back from toLevel.
				// With 20 elements, padding 2, 1 to 50: elements 0-9 show blank, blank, 1 to 8,
				// elements 10-19 show 43 to 52, and end index 17 shows 50.
				if ( i > m_nElementCount / 2 - 1 ) {
					iLevel = toLevel + m_nPaddingElements - (m_nElementCount - 1 - i);
				}
				if ( iLevel < 1 ) {
					m_ElementTexts[i].SetText(string.Empty);
				} else {
					m_ElementTexts[i].SetText(iLevel.ToString());
				}
			}
			endIndex = m_nElementCount - 1 - m_nPaddingElements;
		} else {
			for ( int i = 0; i < displayCount; i++ ) {
				m_ElementTexts[i].gameObject.SetActive(true);
				int iLevel = i + fromLevel - m_nPaddingElements;
				if ( iLevel < 1 ) {
					m_ElementTexts[i].SetText(string.Empty);
				} else {
					m_ElementTexts[i].SetText(iLevel.ToString());
				}
			}
			endIndex = index + diff;
		}
		
		SetScrollIndex(index);
		
		// More numbers mean a longer scroll: 8 of 20 gives ratio 0.4, SmoothStep factor 0.352, so
		// 0.5 + 2.5 * 0.352 = 1.38 seconds with the default limits.
		float ratio = Mathf.Clamp01((float)displayCount / (float)m_nElementCount);
		m_fSnapSpeed = Mathf.SmoothStep(m_fScrollTimeMin, m_fScrollTimeMax, ratio);
		m_fSnapSpeedTimer = 0f;
		
		// Marks every element as tinted, so the next Update resets the colour of any element
		// outside the centre zone.
		for ( int i = 0; i < m_nElementCount; i++ ) {
			m_nColorFlags |= 1<<i;
		}
		
		// A scroll is armed only when the level went up; otherwise the strip stays on the start
		// index.
		if ( diff > 0 ) {
			m_nEndIndex = endIndex;
			m_fScrollTimer = m_fScrollDelay;
		}
	}
	
	public void Setup() {
		if ( m_bIsSetup ) {
			return;
		}
		
		// The upper limit of 31 keeps each element's bit inside m_nColorFlags; the lower limit
		// leaves room for the padding on both sides plus two numbers.
		m_nElementCount = Mathf.Clamp(m_nElementCount, (m_nPaddingElements * 2) + 2, 31);
	
		m_ScrollRectRectTransform = m_ScrollRect.GetComponent<RectTransform>();
		m_ContentHolderRectTransform = m_ContentHolder.GetComponent<RectTransform>();
	
		m_ScrollRect.inertia = true;
		// With both directions off the player cannot drag the strip; its position is set only from
		// code.
		m_ScrollRect.horizontal = false;
		m_ScrollRect.vertical = false;
		if ( m_TextPrefab.gameObject.activeSelf ) {
			m_TextPrefab.gameObject.SetActive(false);
		}

		// A content width of spacing times (count-1) makes the normalized scroll position run from
		// the first element's centre to the last one's.
		m_fTotalWidth = m_fSpacing * (m_nElementCount-1);
		m_ContentHolderRectTransform.sizeDelta = new Vector2(m_fTotalWidth, m_ContentHolderRectTransform.rect.height);
	
		m_ElementTexts = new TextMeshProUGUI[m_nElementCount];
		for ( int i = 0; i < m_nElementCount; i++ ) {
			CreateElementInstance(i);
		}
		
		m_bIsSetup = true;
	}
	
	private void CreateElementInstance(int i) {
		// Elements are centred on the content, from -totalWidth/2 to +totalWidth/2.
		float startX = m_fSpacing * (m_nElementCount-1) * 0.5f * -1f;
		TextMeshProUGUI elementText = Instantiate(m_TextPrefab, m_ContentHolder);
		Transform elementT = elementText.transform;
		
		elementT.localPosition = new Vector3(startX + (m_fSpacing * i), 0f, 0f);
		elementT.localEulerAngles = new Vector3(0f, 0f, 0f);
		elementT.localScale = new Vector3(m_fSmallScale, m_fSmallScale, m_fSmallScale);
		elementText.SetText("0");
		
		// Each element gets its own material copy so that tinting one number does not change the
		// others.
		Material fontMat = new Material(elementText.fontMaterial);
		elementText.fontMaterial = fontMat;
		m_ElementTexts[i] = elementText;
	}
	
	/// <summary>
	/// Jumps straight to an index; out-of-range indices are ignored. Marking the snap as started
	/// stops Update from snapping straight away.
	/// </summary>
	private void SetScrollIndex(int index) {
		if ( index >= 0 && index <= m_nElementCount-1 ) {
			m_nTargetIndex = index;
			if ( m_nTargetIndex == 0 ) {
				m_ScrollRect.horizontalNormalizedPosition = 0f;
			} else if ( m_nTargetIndex == m_nElementCount-1 ) {
				m_ScrollRect.horizontalNormalizedPosition = 1f;
			} else {
				float p = (float)m_nTargetIndex / (float)(m_nElementCount-1);
				m_ScrollRect.horizontalNormalizedPosition = p;
			}
			m_bLerpH = false;
			m_bStartedSnap = true;
			m_bInstantSet = true;
		}
	}
	
	/// <summary>
	/// Starts an eased scroll to an index over m_fSnapSpeed seconds; out-of-range indices are
	/// ignored.
	/// </summary>
	private void ScrollToIndex(int index) {
		if ( index >= 0 && index <= m_nElementCount-1 ) {
			m_nTargetIndex = index;
			if ( m_nTargetIndex == 0 ) {
				m_fTargetH = 0f;
			} else if ( m_nTargetIndex == m_nElementCount-1 ) {
				m_fTargetH = 1f;
			} else {
				m_fTargetH = (float)m_nTargetIndex / (float)(m_nElementCount-1);
			}
			m_bLerpH = true;
			m_bStartedSnap = false;
			m_bInstantSet = false;
		}
	}
	
	/// <summary>
	/// Subtracting element 0's position maps element i to i/(count-1), the same scale as the
	/// normalized position, so the element with the smallest gap to it is nearest.
	/// </summary>
	private int FindNearest() {
		float cPos = m_ScrollRect.horizontalNormalizedPosition;
		float originPos = GetSelectionItemPositionPercentage(0);
		
		float closestDist = float.PositiveInfinity;
		int nearestIndex = 0;
		for ( int i = 0; i < m_nElementCount; i++ ) {
			float iPos = GetSelectionItemPositionPercentage(i);
			float dist = Mathf.Abs(iPos - originPos - cPos);
			if ( dist < closestDist ) {
				closestDist = dist;
				nearestIndex = i;
			}
		}
		
		return nearestIndex;
	}
	
	private float GetSelectionItemPositionPercentage(int index) {
		return m_ElementTexts[index].transform.localPosition.x / m_fTotalWidth;
	}
	
	/// <summary>
	/// If the scroll stopped on the element where the drag began, it moves one step in the
	/// direction of the velocity; otherwise it moves one step past the nearest element only when
	/// the position is more than a quarter step beyond it.
	/// </summary>
	private void StartSnap() {
		m_nTargetIndex = FindNearest();
		
		if ( m_nTargetIndex == m_nDragStartNearest ) {
			if ( m_ScrollRect.velocity.x < 0f ) {
				m_nTargetIndex = m_nDragStartNearest + 1;
			} else if ( m_ScrollRect.velocity.x > 1f ) {
				m_nTargetIndex = m_nDragStartNearest - 1;
			}
			m_nTargetIndex = Mathf.Clamp(m_nTargetIndex, 0, m_nElementCount-1);
		} else {
			float nearestPos = (float)m_nTargetIndex / (float)(m_nElementCount-1);
			float offsetAmount = 1f / (m_nElementCount-1);
			offsetAmount *= 0.25f;
			if ( m_ScrollRect.velocity.x < 0f ) {
				if ( nearestPos < (m_ScrollRect.horizontalNormalizedPosition - offsetAmount) ) {
					m_nTargetIndex++;
				}
			} else if ( m_ScrollRect.velocity.x > 1f ) {
				if ( nearestPos > (m_ScrollRect.horizontalNormalizedPosition + offsetAmount) ) {
					m_nTargetIndex--;
				}
			}
		}
		
		// The eased move runs only while horizontal scrolling is enabled and the position is
		// strictly between the ends.
		if ( m_ScrollRect.horizontal && m_ScrollRect.horizontalNormalizedPosition > 0f && m_ScrollRect.horizontalNormalizedPosition < 1f ) {
			m_fTargetH = (float)m_nTargetIndex / (float)(m_nElementCount-1);
			m_bLerpH = true;
		}
		
		m_bStartedSnap = true;
	}
}
