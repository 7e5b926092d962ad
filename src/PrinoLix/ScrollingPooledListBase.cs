using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace PrinoLix {
	/// <summary>
	/// Shows a long list with a small ring of reused row objects. Each slot in _activeElementUIs
	/// pairs a pooled row with the element index it shows, and subclasses choose the scroll axis.
	/// </summary>
	public abstract class ScrollingPooledListBase : MonoBehaviour {
		#region Constants
		private const string LOG_TAG = "[ScrollingPooledListBase] ";

		private static readonly Vector2 VECTOR2_CENTRE		= new Vector2(0.5f, 0.5f);
		private static readonly Vector2 VECTOR2_BOTTOM_LEFT	= new Vector2(0f, 0f);
		private static readonly Vector2 VECTOR2_LEFT		= new Vector2(0f, 0.5f);
		private static readonly Vector2 VECTOR2_TOP_LEFT	= new Vector2(0f, 1f);
		private static readonly Vector2 VECTOR2_TOP			= new Vector2(0.5f, 1f);
		private static readonly Vector2 VECTOR2_TOP_RIGHT	= new Vector2(1f, 1f);
		#endregion


		#region Types
		/// <summary>
		/// A default value (null object, index 0) marks an empty slot.
		/// </summary>
		private struct ActiveElementUI {
			public GameObject _go;
			public int _idx;
		}
		#endregion


		#region Serialized Fields (Owner)
		/// <summary>
		/// Must implement IOwner, or FindOwner leaves the owner unset. Every refresh reads the
		/// owner's element count.
		/// </summary>
		[SerializeField]	private UnityEngine.Object _owner	= null;
		[SerializeField]	private GameObject _listElementUIPrefab	= null;

		[SerializeField]	private int _listElementUIPoolSize	= 10; // How many (fewer) UIs to keep allocated
		[SerializeField]	private RectOffset _listPadding		= null;
		[SerializeField]	private float _listElementSpacing	= 10f;
		/// <summary>
		/// Slot count is ceil(viewport / row size) plus this. A 480 viewport with 100 rows gives 5
		/// + 2 = 7 slots.
		/// </summary>
		[SerializeField]	private int _listElementAllocPadding	= 2; // How many extra UI elements to allocate beyond the minimum needed to be visible
		#endregion


		#region Serialized Fields (UI Structure)
		[SerializeField]	private int _maskSoftness			= 2; // The softness of the UI Mask
		[SerializeField]	private bool _setElementAnchoring	= true; // Whether to set the anchoring of the list elements

		/// <summary>
		/// Filled by the "Create List UI" context menu, not by hand.
		/// </summary>
		[SerializeField, HideInInspector]	private RectTransform _scrollRectTrans	= null;
		[SerializeField, HideInInspector]	private RectTransform _contentTrans		= null;
		[SerializeField, HideInInspector]	private ScrollRect _scrollRect			= null;
		#endregion


		#region Serialized Fields (Pooling/Activation)
		/// <summary>
		/// Made by the "Create List Element UI Pool" context menu, or on enable if it is still
		/// missing.
		/// </summary>
		[SerializeField, HideInInspector]	private PrefabPool _listElementUIPool;
		#endregion


		#region Private Fields
		private IOwner _ownerInt							= null; // The list owner
		
		private List<ActiveElementUI> _activeElementUIs		= null; // List of list element UIs that are currently not in the pool
		private float _viewportSize							= 0f; // The list's viewport size along its scrolling axis
		private float _listElementSize						= 0f; // The size (height/width) of each list element
		private int _activeElementFirst						= 0; // The index of the first element currently displayed
		private int _activeElementCountTarget				= 0; // The number of element UIs we want active
		#endregion


		#region Public Properties
		public ScrollRect _pScrollRect {
			get { return _scrollRect; }
		}
		
		public float _pListElementSize {
			get { return _listElementSize; }
		}
		
		protected abstract RectTransform.Axis _pScrollAxis {
			get;
		}
		#endregion


		#region Unity Callbacks
		private void Awake() {
			// Find owner
			FindOwner();
		}

		private void OnEnable() {
			// Initialise list element pool
			InitialiseListElementPool();
			// Row size is not serialized, so it is read from the prefab here as well as in the editor
			InitialiseListElementSize();
		}

		/// <summary>
		/// Order matters. A viewport change rebuilds the slots first, and the content size must be
		/// current before RefreshActiveFirst reads it. Allocation runs last.
		/// </summary>
		private void Update() {
			// Update stuff?
			RefreshViewportSize();
			RefreshContentSize();
			RefreshActiveFirst();
			RefreshActiveCountTarget();
			RefreshActiveAllocation();
		}
		#endregion


		#region Public Methods
		public void ManualRefresh() {
			RefreshActiveAllocation();
		}
		
		/// <summary>Do not call this, it is public so that announcements can trickle down without (too many) hacks.</summary>
		public void FullReset() {
			RefreshActiveAllocation();
		}

		/// <summary>Do not call this, it is public so that announcements can trickle down without (too many) hacks.</summary>
		public void OnElementCountChanged() {
			// If the first shown index is past the new count, every slot is released. Otherwise
			// only slots past the end are hidden or released, and visible rows are re-initialised
			// so the owner can redraw changed data.
			bool allocateInvalid = _activeElementFirst >= _ownerInt._pElementCount;
			for(int i = 0; i < _activeElementUIs.Count; ++i) {
				// The slot is rotated by the first index. With first 3 and 7 slots, element 3 uses
				// slot 3 and element 7 uses slot 0.
				int activeIdx	= (_activeElementFirst + i) % _activeElementUIs.Count;
				int elementIdx	= _activeElementFirst + i;
				if(allocateInvalid) {
					// If allocated UI is invalid, destroy it
					DestroyActiveElementUI(activeIdx);
				}
				else if(elementIdx >= _ownerInt._pElementCount) {
					// If allocated UI is valid but we no longer want that index
					if(_activeElementUIs[activeIdx]._go != null && _activeElementUIs[activeIdx]._go.activeSelf) {
						// If the UI is active, then only hide it
						HideElementUI(_activeElementUIs[activeIdx]._go);
					}
					else {
						// If the UI is inactive, destroy it
						DestroyActiveElementUI(activeIdx);
					}
				}
				else if(_activeElementUIs[activeIdx]._go != null && _activeElementUIs[activeIdx]._go.activeSelf) {
					// If allocated UI is valid and for an index we want, then (re)instantiate it
					_ownerInt.InitialiseElementUI(_activeElementUIs[activeIdx]._go, elementIdx);
				}
			}

			// Update/reset list size info
			RefreshContentSize();

			// Reset scroll position to top of list
			SetActiveFirst(0);
			// SetActiveFirst(0) does nothing when the list is already at 0, so allocation is
			// forced here.
			RefreshActiveAllocation();
		}

		/// <summary>
		/// Iterates through all active UI, giving them a delegate(uiObj, idxForthatUI)
		/// </summary>
		public void ForEachActiveElement(Action<GameObject, int> action) {
			// The cap stops at the last element. With 7 slots, first 10 and 14 elements, only 10
			// to 13 are visited.
			int n = Mathf.Min(_ownerInt._pElementCount, _activeElementFirst + _activeElementUIs.Count);

			for(int i = _activeElementFirst; i < n; ++i) {
				var activeIndex = i % _activeElementUIs.Count;

				if (_activeElementUIs[activeIndex]._go != null) {
					action(_activeElementUIs[activeIndex]._go, i);
				}
			}
		} 
		#endregion


		#region Private Methods (InitSetup)
		private void FindOwner() {
			if(_owner == null) {
				return;
			}
			if(!(_owner is IOwner)) {
				return;
			}

			this._ownerInt = (IOwner)_owner;
		}

		/// <summary>
		/// Reuses children named "Mask" and "Content" found at positions 1 and 2. Position 0 is
		/// this object's own RectTransform.
		/// </summary>
		[ContextMenu("Create List UI")]
		private void CreateUIStructure() {
			// Retrieve relevant RectTransforms
			RectTransform[] rectTransforms	= GetComponentsInChildren<RectTransform>(true);

			// Get rect that clips (mask) list
			RectTransform rectMask			= ((rectTransforms.Length > 1) && (rectTransforms[1].name == "Mask")) ? rectTransforms[1] : new GameObject("Mask").AddComponent<RectTransform>();
			rectMask.name					= "Mask";
			rectMask.transform.SetParent(transform);

			// Get rect that displays list (ie. inside the clip)
			RectTransform rectContent		= ((rectTransforms.Length > 2) && (rectTransforms[2].name == "Content")) ? rectTransforms[2] : new GameObject("Content").AddComponent<RectTransform>();
			rectContent.name				= "Content";
			rectContent.transform.SetParent(rectMask);

			// Get scroll rect
			ScrollRect scrollRect			= GetComponent<ScrollRect>();

			// Setup mask rect transform
			_scrollRectTrans				= rectMask;
			_scrollRectTrans.localPosition	= Vector3.zero;
			_scrollRectTrans.localRotation	= Quaternion.identity;
			_scrollRectTrans.localScale		= Vector3.one;

			// The mask stretches to fill this object.
			_scrollRectTrans.pivot			= VECTOR2_CENTRE;
			_scrollRectTrans.anchorMin		= VECTOR2_BOTTOM_LEFT;
			_scrollRectTrans.anchorMax		= Vector2.one;

			_scrollRectTrans.offsetMin		= new Vector2(0f, 0f);
			_scrollRectTrans.offsetMax		= new Vector2(0f, 0f);
			_scrollRectTrans.sizeDelta		= new Vector2(0f, 0f);

			_scrollRectTrans.localPosition	= Vector3.zero;

			Image mask						= _scrollRectTrans.GetComponent<Image>();
			if(mask == null) {
				mask	= _scrollRectTrans.gameObject.AddComponent<Image>();
			}
			mask.raycastTarget				= false;
			Mask maskMask					= mask.gameObject.GetComponent<Mask>();
			if(maskMask == null) {
				// Previously, the mask hid anything that went over its bounds. Now, pop anything that overflows
				// bounds into neighbouring panel sections by making the mask UI invisible and simply making mask
				// visibility toggleable through code
				maskMask				= mask.gameObject.AddComponent<Mask>();
				// Only set when the Mask is first added, so an existing Mask keeps its own
				// setting. The mask still clips but its image is not drawn.
				maskMask.showMaskGraphic= false;
			}
			
			Outline outline					= _scrollRectTrans.GetComponent<Outline>();
			if(outline == null) {
				outline	= _scrollRectTrans.gameObject.AddComponent<Outline>();
			}
			// The outline is offset by _maskSoftness pixels on both axes.
			outline.effectDistance			= new Vector2(_maskSoftness, _maskSoftness);
			outline.useGraphicAlpha			= true;

			// Setup content rect transform
			_contentTrans					= rectContent;
			_contentTrans.localPosition		= Vector3.zero;
			_contentTrans.localRotation		= Quaternion.identity;
			_contentTrans.localScale		= Vector3.one;

			if(_pScrollAxis == RectTransform.Axis.Horizontal) {
				_contentTrans.pivot			= VECTOR2_LEFT;
				_contentTrans.anchorMin		= VECTOR2_BOTTOM_LEFT;
				_contentTrans.anchorMax		= VECTOR2_TOP_LEFT;
				_contentTrans.offsetMin		= new Vector2(0f, 0f);
				_contentTrans.offsetMax		= new Vector2(0f, 0f);
				_contentTrans.sizeDelta		= new Vector2(_contentTrans.sizeDelta.x, 0f);
				_contentTrans.localPosition	= new Vector3(0f, _contentTrans.localPosition.y, 0f);
			}
			else {
				// The content is pinned to the top, so rows grow downward from y 0. Its length
				// along the axis is set later by RefreshContentSize.
				_contentTrans.pivot			= VECTOR2_TOP;
				_contentTrans.anchorMin		= VECTOR2_TOP_LEFT;
				_contentTrans.anchorMax		= VECTOR2_TOP_RIGHT;
				_contentTrans.offsetMin		= new Vector2(0f, 0f);
				_contentTrans.offsetMax		= new Vector2(0f, 0f);
				_contentTrans.sizeDelta		= new Vector2(0f, _contentTrans.sizeDelta.y);
				_contentTrans.localPosition	= new Vector3(_contentTrans.localPosition.x, 0f, 0f);
			}

			Image content					= _contentTrans.GetComponent<Image>();
			if(content == null) {
				content						= _contentTrans.gameObject.AddComponent<Image>();
			}
			content.raycastTarget			= false;

			// Setup scrollrect
			_scrollRect						= scrollRect;
			_scrollRect.viewport			= _scrollRectTrans;
			_scrollRect.content				= _contentTrans;

			// Initial setup of list element size
			InitialiseListElementSize();

			// On creation, halt creation
			enabled							= false;
		}

		[ContextMenu("Create List Element UI Pool")]
		private void CreateListElementPool() {
			// Tell pool to create UI elements as children of content
			_listElementUIPool	= PrefabPool.New(_listElementUIPrefab, transform, _listElementUIPoolSize);
			// Pooled rows are parented to the content, so their anchored positions are in content
			// space.
			_listElementUIPool._pAutoReparent	= _contentTrans;
		}

		/// <summary>
		/// Runs on every enable and reserves pool objects against the owner's element count.
		/// </summary>
		private void InitialiseListElementPool() {
			if(_listElementUIPool == null) {
				CreateListElementPool();
			}

			// Allocate enough elements for a single view worth of elements
			_listElementUIPool.ReserveUntilCountExists(_ownerInt._pElementCount);
		}

		/// <summary>
		/// Rebuilds the slot list whenever the viewport or row size changes. Existing rows are
		/// released first so none leave the pool unaccounted.
		/// </summary>
		private void InitialiseActiveElementUIs() {
			// What do we want to know?
			// - # UIs to allocate									== current size of viewport / size of UI element
			RefreshViewportSize();
			int neededCount			= Mathf.CeilToInt(_viewportSize / _listElementSize) + _listElementAllocPadding;

			// Destroy any existing element UIs
			if(_activeElementUIs != null) {
				DestroyAllActiveElementUIs();
			}

			_activeElementUIs		= new List<ActiveElementUI>(neededCount);

			// Allocate enough element UI structs to fill at least a single list display
			for(int i = 0; i < neededCount; ++i) {
				_activeElementUIs.Add(new ActiveElementUI());
			}

			// Allocate/deallocate element UIs to fill list
			RefreshActiveAllocation();
		}
		#endregion


		#region Private Methods (Size/Dimensions)
		/// <summary>
		/// Row length comes from the prefab's sizeDelta along the scroll axis.
		/// </summary>
		private void InitialiseListElementSize() {
			switch(_pScrollAxis) {
				case RectTransform.Axis.Horizontal : {
					SetListElementSize(_listElementUIPrefab.GetComponent<RectTransform>().sizeDelta.x);
					break;
				}

				default : {
					SetListElementSize(_listElementUIPrefab.GetComponent<RectTransform>().sizeDelta.y);
					break;
				}
			}
		}
		
		private void SetListElementSize(float newSize) {
			// Rebuilds only on a real change, because Update polls sizes every frame.
			if(_listElementSize != newSize) {
				_listElementSize	= newSize;
				InitialiseActiveElementUIs();
			}
		}

		private void RefreshViewportSize() {
			switch(_pScrollAxis) {
				case RectTransform.Axis.Horizontal : {
					SetViewportSize(_scrollRectTrans.rect.width);
					break;
				}

				default : {
					SetViewportSize(_scrollRectTrans.rect.height);
					break;
				}
			}
		}

		private void SetViewportSize(float newSize) {
			if(_viewportSize != newSize) {
				_viewportSize		= newSize;
				InitialiseActiveElementUIs();
			}
		}

		/// <summary>
		/// Length is padding + n*size + (n-1)*spacing + padding. For 5 rows of 100, spacing 10 and
		/// padding 20/20: 20+500+40+20 = 580.
		/// </summary>
		private void RefreshContentSize() {
			switch(_pScrollAxis) {
				case RectTransform.Axis.Horizontal : {
					_contentTrans.sizeDelta	= new Vector2(
							_listPadding.left
						+	(_ownerInt._pElementCount * _listElementSize) + ((_ownerInt._pElementCount - 1) * _listElementSpacing)
						+ 	_listPadding.right,
						_contentTrans.sizeDelta.y);
					break;
				}

				default : {
					_contentTrans.sizeDelta	= new Vector2(
						_contentTrans.sizeDelta.x,
							_listPadding.top
						+	(_ownerInt._pElementCount * _listElementSize) + ((_ownerInt._pElementCount - 1) * _listElementSpacing)
						+ 	_listPadding.bottom);
					break;
				}
			}
		}
		#endregion
		#region Private Methods (Active)
		/// <summary>Calculates new first active index, then applies it.</summary>
		private void RefreshActiveFirst() {
			// If the list is empty, then start from zero
			if(_ownerInt._pElementCount <= 0)			{ SetActiveFirst(0); return; }
			// If we haven't scrolled then start from 0
			float offset		= _scrollRectTrans.InverseTransformPoint(_contentTrans.position)[(int)_pScrollAxis] * (_pScrollAxis == RectTransform.Axis.Horizontal ? -1f : 1f);
			// The offset is the content's position in mask space along the axis, negated for a
			// horizontal list whose content moves left as it scrolls. Zero or less means not scrolled.
			if(offset <= 0)								{ SetActiveFirst(0); return; }
			// If we've scrolled too far, then start from the last rows that fit
			if(offset >= (_contentTrans.sizeDelta[(int)_pScrollAxis] - _viewportSize))
														{ SetActiveFirst(Mathf.Max(0, _ownerInt._pElementCount - _activeElementUIs.Count)); return; }

			// Calculate first element position based on current size of content relative to viewport
			// position of content relative to viewport, and size of list elements
			float rangeList		= _contentTrans.sizeDelta[(int)_pScrollAxis] - _viewportSize;
			// The scroll fraction is mapped onto (count - slots) first indices. Range 1500-500 =
			// 1000, offset 420 minus padding 20 gives 0.4. With 20 elements and 7 slots,
			// round(0.4*13) = 5.
			float offsetAdjusted= offset - (_pScrollAxis == RectTransform.Axis.Horizontal ? _listPadding.left : _listPadding.top);
			float offsetPercentage
								= offsetAdjusted / rangeList;
			int newIdx			= Mathf.RoundToInt(offsetPercentage	// Scaled offset
												* (_ownerInt._pElementCount		// Total # elements
												- _activeElementUIs.Count));	// # of UIs to padding # elements
			// With fewer elements than slots the product is negative, and the first stays 0.
			SetActiveFirst(Mathf.Max(0, newIdx));
		}

		/// <summary>
		/// Reallocates only when the first index actually changes.
		/// </summary>
		private void SetActiveFirst(int newActiveFirst) {
			if(_activeElementFirst != newActiveFirst) {
				_activeElementFirst		= newActiveFirst;
				RefreshActiveAllocation();
			}
		}
		
		private void RefreshActiveCountTarget() {
			switch(_pScrollAxis) {
				case RectTransform.Axis.Horizontal : {
					SetActiveCountTarget(Mathf.CeilToInt(_scrollRectTrans.rect.width / _listElementSize) + 0);
					break;
				}

				default : {
					SetActiveCountTarget(Mathf.CeilToInt(_scrollRectTrans.rect.height / _listElementSize) + 0);
					break;
				}
			}
		}

		private void SetActiveCountTarget(int newActiveCount) {
			if(_activeElementCountTarget != newActiveCount) {
				_activeElementCountTarget
						= newActiveCount;
				RefreshActiveAllocation();
			}
		}
		#endregion


		#region Private Methods (Pool)
		/// <summary>
		/// Called many times per frame, so each step must be repeatable. It reserves the pool,
		/// frees hidden or empty slots, then fills or moves each slot.
		/// </summary>
		private void RefreshActiveAllocation() {
			// Tell pool our current demand
			_listElementUIPool.ReserveUntilCountExists(_ownerInt._pElementCount);

			// If there's no active element UIs, don't sweat it.
			if(_activeElementUIs == null) {
				return;
			}

			// Free up any element UIs that aren't active
			CleanActiveElementUIs();

			// For each element UI we want, if we don't have it allocate it
			for(int i = 0; i < _activeElementUIs.Count; ++i) {
				int elementIdx			= _activeElementFirst + i;
				int activeIdx			= elementIdx % _activeElementUIs.Count;

				// A visible row past the end is only hidden. A hidden one is released on a later
				// pass.
				if(elementIdx >= _ownerInt._pElementCount) {
					if(_activeElementUIs[activeIdx]._go != null) {
						if(_activeElementUIs[activeIdx]._go.activeSelf) {
							HideElementUI(_activeElementUIs[activeIdx]._go);
						}
						else {
							DestroyActiveElementUI(activeIdx);
						}
					}
				}
				else if(_activeElementUIs[activeIdx]._go == null) {
					// Don't have allocated UI? Ask pool for one
					CreateActiveElementUI(elementIdx);
				}
				else if(_activeElementUIs[activeIdx]._idx != elementIdx) {
					// The owner is told the old index before the row takes the new one.
					_ownerInt.UninitialiseElementUI(_activeElementUIs[activeIdx]._go, _activeElementUIs[activeIdx]._idx);
					_ownerInt.InitialiseElementUI(_activeElementUIs[activeIdx]._go, elementIdx);
					SetActiveElementUITransform(_activeElementUIs[activeIdx]._go, elementIdx);
					// List indexers return a struct copy, so the copy is edited and written back.
					ActiveElementUI activeElementUI	= _activeElementUIs[activeIdx];
					activeElementUI._idx			= elementIdx;
					_activeElementUIs[activeIdx]	= activeElementUI;
				}
			}
		}

		private void DestroyAllActiveElementUIs() {
			for(int i = 0; i < _activeElementUIs.Count; ++i) {
				DestroyActiveElementUI(i);
			}
		}

		private void CreateActiveElementUI(int elementIdx) {
			// Create a new one instead
			GameObject elementUI	= AllocateElementUI();

			// Add to list of element UIs we're using. If list is too small, expand it
			AddActiveElementUI(elementUI, elementIdx);
		}

		private void DestroyActiveElementUI(int activeIdx) {
			RemoveActiveElementUI(activeIdx);
		}
		
		private void AddActiveElementUI(GameObject elementUI, int elementIdx) {
			// The slot is elementIdx mod Count. With element 5 and 7 slots, that is slot 5.
			int activeIdx			= elementIdx % _activeElementUIs.Count;
			// Can only be active UIs, or uninitialised UIs
			if(_activeElementUIs[activeIdx]._go != null && _activeElementUIs[activeIdx]._go.activeSelf) {
				HideElementUI(_activeElementUIs[activeIdx]._go);
			}
			_activeElementUIs[activeIdx] = new ActiveElementUI { _go = elementUI, _idx = elementIdx };

			// The owner fills the row before it is placed and shown.
			_ownerInt.InitialiseElementUI(elementUI, elementIdx);

			SetActiveElementUITransform(elementUI, elementIdx);

			ShowElementUI(elementUI);
		}
		
		private void RemoveActiveElementUI(int activeIdx) {
			if(_activeElementUIs[activeIdx]._go != null) {
				if(_activeElementUIs[activeIdx]._go.activeSelf) {
					HideElementUI(_activeElementUIs[activeIdx]._go);
				}
				_ownerInt.UninitialiseElementUI(_activeElementUIs[activeIdx]._go, _activeElementUIs[activeIdx]._idx);
				FreeElementUI(_activeElementUIs[activeIdx]._go);
			}
			_activeElementUIs[activeIdx] = new ActiveElementUI();
		}
		
		private void  CleanActiveElementUIs() {
			for(int i = 0; i < _activeElementUIs.Count; ++i) {
				int idx					= (_activeElementFirst + i) % _activeElementUIs.Count;
				GameObject elementUI	= _activeElementUIs[idx]._go;
				// Visible rows are kept. Hidden or empty slots are released and reset.
				if((elementUI != null) && elementUI.activeSelf) {
					continue;
				}
				
				// Only destroy ones we actually have
				// Don't destroy ones that are already cleaned up (or maybe they are destroyed. WHO KNOWS)
				// But dont' destroy ones outside the range of active ones
				RemoveActiveElementUI(idx);
			}
		}

		private void SetActiveElementUITransform(GameObject elementUI, int elementIdx) {
			// Trans
			RectTransform rectTrans		= elementUI.GetComponent<RectTransform>();

			// Local Position
			switch(_pScrollAxis) {
				case RectTransform.Axis.Horizontal : {
					// Position is padding + idx*(size + spacing). For index 3, size 100, spacing
					// 10 and padding 20, that is 350. The vertical case negates it to go down from
					// the top pivot.
					rectTrans.anchoredPosition	= new Vector2(
							_listPadding.left
						+	((elementIdx * _listElementSize) + (elementIdx * _listElementSpacing)),
						rectTrans.anchoredPosition.y);
					break;
				}

				default : {
					rectTrans.anchoredPosition	= new Vector2(
						rectTrans.anchoredPosition.x,
							-(	_listPadding.top
							+	((elementIdx * _listElementSize) + (elementIdx * _listElementSpacing))));
					break;
				}
			}

			// Anchoring/etc.
			if(_setElementAnchoring) {
				// Only done when _setElementAnchoring is set. Otherwise the prefab keeps its own
				// anchors.
				switch(_pScrollAxis) {
					case RectTransform.Axis.Horizontal : {
						rectTrans.pivot			= VECTOR2_LEFT;
						rectTrans.anchorMin		= VECTOR2_BOTTOM_LEFT;
						rectTrans.anchorMax		= VECTOR2_TOP_LEFT;
						rectTrans.offsetMin		= new Vector2(0f, 0f);
						rectTrans.offsetMax		= new Vector2(0f, 0f);
						rectTrans.sizeDelta		= new Vector2(rectTrans.sizeDelta.x, 0f);
						break;
					}

					default : {
						rectTrans.pivot			= VECTOR2_TOP;
						rectTrans.anchorMin		= VECTOR2_TOP_LEFT;
						rectTrans.anchorMax		= VECTOR2_TOP_RIGHT;
						rectTrans.offsetMin		= new Vector2(0f, 0f);
						rectTrans.offsetMax		= new Vector2(0f, 0f);
						rectTrans.sizeDelta		= new Vector2(rectTrans.sizeDelta.x, rectTrans.sizeDelta.y);
						break;
					}
				}
			}
		}

		private GameObject AllocateElementUI() {
			GameObject element	= _listElementUIPool.AllocateObject();
			ShowElementUI(element);
			return element;
		}

		private void FreeElementUI(GameObject elementUI) {
			HideElementUI(elementUI);
			_listElementUIPool.FreeObject(elementUI);
		}

		private void ShowElementUI(GameObject elementUI) {
			elementUI.SetActive(true);
		}

		private void HideElementUI(GameObject elementUI) {
			elementUI.SetActive(false);
		}
		#endregion

		#region Testing
		private void FullRefresh() {
			RefreshViewportSize();
			RefreshContentSize();
			InitialiseListElementPool();
			InitialiseActiveElementUIs();
		}

		/// <summary>
		/// Same formula as row placement, for looking up a row's offset without a row object.
		/// </summary>
		public float GetElementPosition(int elementIdx) {
			// Local Position
			switch (_pScrollAxis) {
				case RectTransform.Axis.Horizontal: {
					return _listPadding.left + ((elementIdx * _listElementSize) + (elementIdx * _listElementSpacing));
				}

				default: {
					return -(_listPadding.top + ((elementIdx * _listElementSize) + (elementIdx * _listElementSpacing)));
				}
			}
		}
		#endregion


		#region IOwner
		/// <summary>
		/// InitialiseElementUI runs when a row starts showing an index. UninitialiseElementUI gets
		/// the previous index before the row is reused or pooled.
		/// </summary>
		public interface IOwner {
			int _pElementCount { get; }

			void InitialiseElementUI(GameObject elementUI, int elementIdx);
			void UninitialiseElementUI(GameObject elementUI, int elementIdx);
		}


		private static readonly ActiveElementUI NULL_ACTIVE_ELEMENT_UI = new ActiveElementUI { _go = null, _idx = -1 };
		#endregion
	}
}
