using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;

namespace PrinoLix
{
    // Dpad-style UI navigation.
    // This class handles stuff like moving the focus around, working out what should
    // happen when user presses a direction, etc.
    // Each screen should implement IScreen, containing a list of all the Elements it
    // wants to include in the navigation, and their link settings.
    public partial class DpadUI
    {
        /// <summary>
        /// A link within this many degrees of the pressed direction is chosen over any link that
        /// only falls inside the wider allow cone below.
        /// </summary>
        private const float CLOSE_ANGLE_MAX_DEFAULT = 10.0f;
        /// <summary>
        /// Widest angle in degrees a link may deviate from the pressed direction and still be
        /// picked when nothing falls inside the close cone.
        /// </summary>
        private const float ALLOW_ANGLE_MAX_DEFAULT = 60.0f;

        private string _instanceId = null;

        // Mainly used for logging
        private string _pLogTag { get { return "[DpadUI." + _instanceId + "] "; } }

        /// <summary>
        /// Stack of shown screens. The last entry is the top screen, and an entry's index is its
        /// depth, which RefreshBlockingDepth records and IsElementTargetable compares with.
        /// </summary>
        private List<IScreen> _activeScreens = new List<IScreen>();

        private List<IElement> _activeElements = new List<IElement>();

        private IElement _focusElem = null;
        public IElement _pFocusElement
        {
            get { return _focusElem; }
            // Assigning goes through SetFocusElementInt, so the old element is defocused, the new
            // one is focused and the change event is raised.
            set { SetFocusElementInt(value); }
        }

        public int _pActiveScreenCount
        {
            get { return _activeScreens.Count; }
        }

        // Very basic focus detection. Find one focusable element at the current screen depth
        private int? _blockingScreenDepth = null;
        private int? _blockingElementDepth = null;

        public delegate void DOnFocusElementChanged(IElement oldFocusElement, IElement newFocusElement);
        public event DOnFocusElementChanged _pOnFocusElementChanged = null;

        // ChangeFocus() - pass a direction in which the dpad is pressed etc.
        public void ChangeFocus(Vector2 dir)
        {
            // GetBestLinkedElement reads the top screen, which would throw on an empty stack.
            if (_activeScreens.Count == 0)
                return;

            IScreen topScreen = _activeScreens[_activeScreens.Count - 1];
            IElement newFocusElem = GetBestLinkedElement(_focusElem, dir, CLOSE_ANGLE_MAX_DEFAULT, ALLOW_ANGLE_MAX_DEFAULT);

            // With no link in that direction, focus stays where it is and no callbacks fire.
            if (newFocusElem == null)
                return;

            if (_focusElem != null)
            {
                _focusElem.OnDefocus();
            }

            newFocusElem.OnFocus();

            // Depth of the screen that owns the new focus, so the screens stacked above it can be
            // dropped.
            int newIdx = Array.FindIndex(_activeScreens.ToArray(), x => x == newFocusElem.ScreenParent);
            if (newIdx == -1)
            {
                Debug.LogError(_pLogTag + "Could not find new focus element's eScreen (the world "
                                        + "has gone crazy?)");
            }
            else
            {
                // topScreen was read before the removal below, so the screen being left is told
                // even when it is about to be dropped.
                topScreen.FocusChanged(_focusElem, newFocusElem, dir);
                // Leaves the owning screen on top. With 4 screens and the owner at index 1,
                // indices 2 and 3 are removed.
                _activeScreens.RemoveRange(newIdx + 1, _activeScreens.Count - (newIdx + 1));
            }

            SetFocusElementInt(newFocusElem);
        }

        // OnShowScreen should be called whenever a screen is becoming active. The screen
        // is added to the list of active screens.
        public void OnShowScreen(IScreen screen)
        {
            Debug.Log(_pLogTag + "OnShowScreen: " + screen);

            // Read before Add, because afterwards the new screen is the top.
            IScreen curTopScreen = _activeScreens.Count > 0
                                 ? _activeScreens[_activeScreens.Count - 1]
                                 : null;

            _activeScreens.Add(screen);

            if (curTopScreen != null)
            {
                curTopScreen.ScreenLosingFocus();
            }

            // Focus isn't chosen here. OnShowScreenComplete does that once the screen has finished
            // showing.
            ActivateScreen(screen);
        }

        public void OnShowScreenComplete(IScreen screen)
        {
            IScreen curTopScreen = _activeScreens.Count > 0
                                 ? _activeScreens[_activeScreens.Count - 1]
                                 : null;

            // If another screen was shown in the meantime, this one is no longer on top and
            // doesn't take focus.
            if (curTopScreen == screen)
            {
                screen.ScreenGainedFocus();
                EnsureValidFocusElement();
            }
        }

        public void OnExitScreen(IScreen screen)
        {
            Debug.Log(_pLogTag + "OnExitScreen: " + screen);

            // Remove the screen
            if (_activeScreens.Count > 0 && _activeScreens[_activeScreens.Count - 1] == screen)
            {
                Debug.Log(_pLogTag + "Closing the top element");
            }

            // Elements and nav are deactivated before the screen leaves the stack. A screen at any
            // depth may be removed, not only the top one.
            DeactivateScreen(screen);

            _activeScreens.Remove(screen);

            IScreen curTopScreen = _activeScreens.Count > 0 ? _activeScreens[_activeScreens.Count - 1]
                                                            : null;

            if (curTopScreen != null)
            {
                curTopScreen.ScreenGainedFocus();
            }

            // Passing the current focus keeps it while it is still targetable. Otherwise it seeds
            // the search for a replacement.
            EnsureValidFocusElement(_focusElem);
        }

        public void OnExitScreenComplete(IScreen screen)
        {

        }

        // Call when a screen's content changes, so we need to re-assess link distances
        // and possibly the best focus choice. May pass a list of elements that have been
        // active but have been found to be invalid - eg objects that look active but
        // fade is 0
        public void OnScreenLayoutChanged(IScreen screen, bool hasContentChanged = false,
                                          IList<IElement> newElements = null)
        {
            Debug.Assert(screen != null, _pLogTag + "screen is null");
            if (screen == null)
                return;

            // Elements are rebuilt even for a screen that isn't on top. Only the rect refresh
            // below is limited to the top screen.
            if (hasContentChanged)
            {
                DeactivateElements(screen);
                ActivateElements(screen);
            }

            // This should always be in the list since the screen moved/adjusted has to be on top
            if (_activeScreens.Count == 0 || _activeScreens[_activeScreens.Count - 1] != screen)
                return;

            RefreshElementRects(screen);

            if (hasContentChanged)
            {
                // EnsureValidFocusElement returns early while the current focus is still
                // targetable, so the first new element is used only when it isn't.
                if (newElements == null || newElements.Count == 0)
                {
                    // No new elements, current focus is still valid
                }
                else if (_focusElem == null)
                {
                    // Current focus isn't valid, but actually I'm not sure you can have
                    // a null focus element anyway
                    EnsureValidFocusElement(newElements.Count > 0 ? newElements[0] : null);
                }
                else if (!newElements.Contains(_focusElem))
                {
                    // Current focus isn't found in the screen's new element set
                    EnsureValidFocusElement(newElements[0]);
                }
            }
        }

        /// <summary>
        /// Assigning the same element again still defocuses and refocuses it and raises the event.
        /// Passing null raises the event with null as the new element.
        /// </summary>
        private void SetFocusElementInt(IElement newFocusElem)
        {
            IElement oldFocusElem = _focusElem;

            if (_focusElem != null)
            {
                _focusElem.OnDefocus();
            }

            _focusElem = newFocusElem;

            if (_focusElem != null)
            {
                _focusElem.OnFocus();
            }

            if (_pOnFocusElementChanged != null)
            {
                _pOnFocusElementChanged(oldFocusElem, newFocusElem);
            }
        }

        /// <summary>
        /// Refreshes cached rect info only for valid links of elements that belong to the given
        /// screen.
        /// </summary>
        private void RefreshElementRects(IScreen screen)
        {
            // Recache link distances for each element
            for (int i = 0; i < _activeElements.Count; i++)
            {
                IElement fromElem = _activeElements[i];

                if (fromElem.ScreenParent != screen)
                    continue;

                foreach (IDirectionalLink link in fromElem.DirectionalLinks)
                {
                    if (link.IsValid(this))
                    {
                        link.RefreshRectInfo();
                    }
                }
            }
        }

        private void RefreshBlockingDepth()
        {
            _blockingScreenDepth = null;
            _blockingElementDepth = null;

            // Scanning from bottom to top means the highest non-pushthrough screen ends up as the
            // blocking screen depth.
            for (int i = 0; i < _activeScreens.Count; i++)
            {
                IScreen scr = _activeScreens[i];

                if (!scr.Pushthrough)
                    _blockingScreenDepth = i;

                if (!scr.Pushthrough && !scr.ForceShowCandidateElements)
                {
                    // Only need to look at the depth of this screen's elements
                    IElement blockingElem;
                    // The stored element depth is the screen's first element in the scan.
                    for (int j = 0; j < _activeElements.Count; j++)
                    {
                        blockingElem = _activeElements[j];

                        if (scr.ContainsElement(blockingElem))
                        {
                            _blockingElementDepth = j;

                            if (!blockingElem.Pushthrough)
                                _blockingElementDepth = j;
                            break;
                        }
                    }
                }
            }
        }

        private void EnsureValidFocusElement(IElement initFocus = null)
        {
            // Must come first, because IsElementTargetable reads the depths recomputed here.
            RefreshBlockingDepth();

            // With no screens, the current focus is left untouched.
            if (_activeScreens.Count == 0)
            {
                // No screen, no elements will be active, yes?
                return;
            }

            if (_focusElem != null)
            {
                Rect? focElemRect = _focusElem.GetRect();
                bool focusIsValid = IsElementTargetable(_focusElem, focElemRect);

                if (focusIsValid)
                {
                    return;
                }
            }

            // If we make it here, the focus element is no longer valid for one reason or
            // another, so we need to refresh our link states to work around this.

            RefreshElementRects(_activeScreens[_activeScreens.Count - 1]);

            IElement prevFocusElem = _focusElem;
            // Clears focus first so the invalid element is defocused. The change event fires once
            // with null, then again below with the result.
            SetFocusElementInt(null);

            Vector2 upVec = new Vector2(0.0f, 1.0f);
            Vector2 rightVec = new Vector2(1.0f, 0.0f);
            Vector2 leftVec = new Vector2(-1.0f, 0.0f);
            Vector2 downVec = new Vector2(0.0f, -1.0f);

            // We want to find the element closest to the middle of the screen, this is
            // generally HUD-style menus. First we'll do an approximation of looking for the
            // top-middlemost element, for a 3x3 grid
            IElement tmpElem = null;
            // Wide cones (90 close, 135 allow) let nearly anything above qualify, or failing that
            // anything below. With no initFocus and no previous focus, both searches return null
            // and focus stays empty.
            IElement topElem = (initFocus != null ? initFocus
                                                  : GetBestLinkedElement(prevFocusElem, upVec, 90.0f, 135.0f))
                                                        ?? GetBestLinkedElement(prevFocusElem, downVec, 90.0f, 135.0f);
            if (topElem != null)
            {
                tmpElem = topElem;
            }

            // Probably a better way to be doing these checks...
            if (tmpElem != null)
            {
                // Steps right and then back left to settle on an element in the middle of the row.
                tmpElem = GetBestLinkedElement(tmpElem, rightVec, 45.0f, 45.0f);
                if (tmpElem != null)
                {
                    tmpElem = GetBestLinkedElement(tmpElem, leftVec, 45.0f, 45.0f);

                    if (tmpElem == topElem)
                    {
                        // Opposite directions returned the same result, which means we
                        // probably have >2 elements along this axis, so shift left
                        // and up a little
                        tmpElem = GetBestLinkedElement(tmpElem, leftVec, 45.0f, 45.0f);
                    }
                }
                else
                {
                    tmpElem = GetBestLinkedElement(topElem, leftVec, 45.0f, 45.0f);
                    if (tmpElem == topElem)
                    {
                        // Opposite directions returned the same result, which means we
                        // probably have >2 elements along this axis, so shift right
                        // and up a little
                        tmpElem = GetBestLinkedElement(tmpElem, rightVec, 45.0f, 45.0f);
                    }
                }
            }

            // May be null when no linked element was found.
            SetFocusElementInt(tmpElem);
        }

        private bool IsElementTargetable(IElement elem, Rect? elemRect)
        {
            if (elemRect == null)
                return false;

            // Only an element below the blocking depths is blocked.
            bool elemOnBlockingScreen = _blockingScreenDepth != null
                                     && (_activeScreens.IndexOf(elem.ScreenParent) < _blockingScreenDepth);
            bool elemOnBlockingElemsDepth = _blockingElementDepth != null
                                         && (_activeElements.IndexOf(elem) < _blockingElementDepth);

            // ForceTargetable skips the blocking checks, but the element must still be active and visible.
            return _activeElements.Contains(elem) && elem.CheckRectVisible(elemRect)
                && (elem.ForceTargetable || !elemOnBlockingElemsDepth && !elemOnBlockingScreen);
        }

        private IElement GetBestLinkedElement(IElement fromElem, Vector2 inDir,
                                              float closeAngleMax, float allowAngleMax)
        {
            if (fromElem == null)
                return null;

            // Callers must make sure at least one screen is active, because indexing the top
            // screen throws otherwise.
            IScreen scr = _activeScreens[_activeScreens.Count - 1];
            foreach (IDirectionalLink link in fromElem.DirectionalLinks)
            {
                if (!link.IsValid(this))
                    continue;

                // Clears the angle cached by a previous pass. Only pushthrough links set it again
                // below.
                link.cacheTmpAngleToScreen = 0.0f;
            }

            DirectionalLink bestClose = null;
            DirectionalLink bestAllow = null;
            // The element each reaches: a pushthrough's is the one found on the top screen.
            IElement bestCloseElem = null;
            IElement bestAllowElem = null;
            Rect? fromRect = fromElem.GetRect();
            foreach (IDirectionalLink link in fromElem.DirectionalLinks)
            {
                // The link dot product is useful to weight for nav pushthrough links
                ScreenPushthrough scrPoint = null;
                if (link.TargetElement == null)
                    scrPoint = link.TargetPushthrough;

                bool validLink = link.IsValid(this);

                // Could exit here if it's a valid null TargetElement and !scrPoint
                if (!validLink && scrPoint == null)
                    continue;

                // Only use the target if it's links are within prefix bounds (0?)
                IElement toElem = link.TargetElement;
                Rect? linkRect = toElem != null ? toElem.GetRect() : null;
                // For an invalid link that has a pushthrough, the top screen is asked for an
                // element matching the reversed prefix direction. If none is found, the link is
                // passed over below.
                if (!validLink)
                {
                    toElem = scr.LookForMatchingLink(link.IndexFrom, -link.PrefixDir, inDir);
                    linkRect = toElem != null ? toElem.GetRect() : scrPoint.GetRect();
                }

                // Every link is assumed to be a DirectionalLink. Any other IDirectionalLink throws
                // InvalidCastException.
                DirectionalLink bLink = (DirectionalLink)link;

                // Ignore links that aren't visible
                if (toElem == null || !IsElementTargetable(toElem, linkRect))
                    continue;

                Vector2 viewSpaceLinkDir;
                float lengthDist;
                // linkRect is non-null here because IsElementTargetable rejects null rects. The
                // cast of fromRect needs the source element to report a rect.
                GetLinkVector((Rect)fromRect, (Rect)linkRect,
                              out viewSpaceLinkDir, out lengthDist);

                float distDot = Vector3.Dot(viewSpaceLinkDir, inDir);
                bool isAllowedDir = false;

                float linkAngleDeg = Vector2.Angle(viewSpaceLinkDir, inDir);
                if (scrPoint != null)
                {
                    // This probably doesn't properly find the radius of the pushthrough screen
                    // element...
                    // Just assume it has "radius" similar to the width of the screen is wide.
                    // If pushthrough from the top, assume it's a wide element, vice versa, for
                    // pushthroughs from the sides.
                    Vector2 scrPtToFromElem = ((Rect)fromRect).center - ((Rect)scrPoint.GetRect()).center;

                    float scrRadius = Screen.width;
                    if (Mathf.Abs(scrPtToFromElem.y) > Mathf.Abs(scrPtToFromElem.x))
                        scrRadius = Screen.height;

                    // Keeps the Asin argument below 1 when lengthDist equals the screen dimension
                    // exactly. Example: 1080 * 0.999 = 1078.9, and a lengthDist of 2157.8 gives
                    // Asin(0.5) = 30 degrees, so a link 80 degrees off still passes a 60 degree
                    // allow cone.
                    scrRadius *= 0.999f;
                    // Find the absolute angle to the screen element from the central
                    // pushthrough point using trig
                    float absScreenAngle = Mathf.Asin(scrRadius / lengthDist) * Mathf.Rad2Deg;

                    if (linkAngleDeg - absScreenAngle <= allowAngleMax)
                    {
                        isAllowedDir = true;
                    }

                    bLink.cacheTmpAngleToScreen = absScreenAngle;
                }
                else
                {
                    isAllowedDir = linkAngleDeg <= allowAngleMax;
                }

                // keep the smallest of these
                if (linkAngleDeg <= closeAngleMax)
                {
                    if (bestClose == null || linkAngleDeg < Vector2.Angle(bestClose.DirVec, inDir))
                    {
                        bestClose = bLink;
                        bestCloseElem = toElem;
                    }
                }

                // Additional search for any other low-angle
                if (isAllowedDir)
                {
                    // take the highest dotprod. Could be smarter about choosing the best one
                    // for the allowed area
                    if (bestAllow == null || viewSpaceLinkDir == inDir
                                          || distDot > Vector3.Dot(bestAllow.DirVec, inDir))
                    {
                        bestAllow = bLink;
                        bestAllowElem = toElem;
                    }
                }
            }

            // The close cone always wins over the allow cone.
            DirectionalLink bestOption = bestClose != null ? bestClose : bestAllow;
            if (bestOption != null)
            {
                // Return the element if it exists, or for a pushthrough the element that the top
                // screen matched to it
                return bestOption.TargetElement ?? (bestClose != null ? bestCloseElem : bestAllowElem);
            }

            return null;
        }

        // Output a normalised vector that points from fromRect to toRect, and the length
        // between the rects
        private static void GetLinkVector(Rect fromRect, Rect toRect, out Vector2 dir, out float dist)
        {
            // Rect is a struct, so widening combinedRect below doesn't touch fromRect.
            Rect combinedRect = fromRect;
            combinedRect.center = (fromRect.center + toRect.center) / 2.0f;
            dist = Vector2.Distance(fromRect.center, toRect.center);
            // Example: two 100x50 rects whose centres are 500 apart give dist 500, width 100 + 500
            // = 600 and height 50 + 500 = 550.
            combinedRect.width = ((fromRect.width + toRect.width) / 2.0f) + dist;
            combinedRect.height += dist;

            // Attempting to "normalise" the angles so that offset screen positions
            // aren't favoured. Both centres are measured in the combined rect.
            Vector2 fromNms = CameraUtil.GetNormalisedViewSpace(combinedRect, fromRect.center);
            Vector2 toNms = CameraUtil.GetNormalisedViewSpace(combinedRect, toRect.center);
            dir = (toNms - fromNms).normalized;
        }

        private void ActivateScreen(IScreen screen)
        {
            screen.ActivateNav();

            ActivateElements(screen);
        }

        private void ActivateElements(IScreen screen)
        {
            screen.ActivateElements();

            foreach (IElement element in screen.Elements)
            {
                ActivateElement(element);
            }
        }

        private void ActivateElement(IElement element)
        {
            // Prevents the same element from being added twice.
            if (!_activeElements.Contains(element))
            {
                element.ActivateNav();
                _activeElements.Add(element);
            }
        }

        private void DeactivateElements(IScreen screen)
        {
            screen.DeactivateElements();

            _activeElements.RemoveAll(screen.ContainsElement);
        }

        private void DeactivateScreen(IScreen screen)
        {
            // Reverse of ActivateScreen: the elements go before the screen's nav.
            DeactivateElements(screen);

            screen.DeactivateNav();
        }
    }
}
