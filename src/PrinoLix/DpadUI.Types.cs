using System.Collections.Generic;
using UnityEngine;

namespace PrinoLix
{
    public partial class DpadUI
    {
        // A screen taking part in the navigation, with the elements it includes.
        public interface IScreen
        {
            bool Pushthrough { get; }
            bool ForceShowCandidateElements { get; }
            IEnumerable<IElement> Elements { get; }
            bool ContainsElement(IElement element);
            void ActivateNav();
            void DeactivateNav();
            void ActivateElements();
            void DeactivateElements();
            void ScreenLosingFocus();
            void ScreenGainedFocus();
            void FocusChanged(IElement oldFocusElement, IElement newFocusElement, Vector2 dir);
            IElement LookForMatchingLink(int indexFrom, Vector2 prefixDir, Vector2 inDir);
        }

        // A focusable element; its links say where each direction leads.
        public interface IElement
        {
            IScreen ScreenParent { get; }
            IEnumerable<IDirectionalLink> DirectionalLinks { get; }
            bool ForceTargetable { get; }
            bool Pushthrough { get; }
            Rect? GetRect();
            bool CheckRectVisible(Rect? rect);
            void OnFocus();
            void OnDefocus();
            void ActivateNav();
        }

        public interface IDirectionalLink
        {
            IElement TargetElement { get; }
            ScreenPushthrough TargetPushthrough { get; }
            int IndexFrom { get; }
            Vector2 PrefixDir { get; }
            float cacheTmpAngleToScreen { get; set; }
            bool IsValid(DpadUI dpadUI);
            void RefreshRectInfo();
        }

        /// <summary>
        /// A link from an element to a target element, or to a pushthrough point when the target
        /// is on another screen. DirVec is the view-space direction to the target, as of the last
        /// RefreshRectInfo.
        /// </summary>
        public class DirectionalLink : IDirectionalLink
        {
            public IElement FromElement { get; set; }
            public IElement TargetElement { get; set; }
            public ScreenPushthrough TargetPushthrough { get; set; }
            public int IndexFrom { get; set; }
            public Vector2 PrefixDir { get; set; }
            public float cacheTmpAngleToScreen { get; set; }
            public Vector2 DirVec { get; private set; }

            public bool IsValid(DpadUI dpadUI)
            {
                return TargetElement != null;
            }

            public void RefreshRectInfo()
            {
                Rect? fromRect = FromElement.GetRect();
                Rect? toRect = TargetElement != null ? TargetElement.GetRect() : TargetPushthrough?.GetRect();
                if (fromRect != null && toRect != null)
                {
                    GetLinkVector((Rect)fromRect, (Rect)toRect, out Vector2 dir, out _);
                    DirVec = dir;
                }
            }
        }

        // A point on the screen's edge that navigation can push through to the screen beneath.
        public class ScreenPushthrough
        {
            private Rect? _rect;

            public ScreenPushthrough(Rect? rect)
            {
                _rect = rect;
            }

            public Rect? GetRect()
            {
                return _rect;
            }
        }
    }
}
