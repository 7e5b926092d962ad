/*
 * Offers to unlock a tile in return for a rewarded video ad. The caller sets _pTile before
 * showing, the panel fades in with that tile's ad icon, and the ad's callback grants the reward
 * when earned. The screen hides after the ad whether or not the reward was given.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class ScreenOverlayTileAd : ScreenBase<ScreenOverlayTileAd> {
    public Tile _pTile { get; set; }

    protected override void Update() {
        base.Update();
    }

    public void OnBtnClose() {
        AudioHelper.PlaySfx(GlobalDefines.AUDIO_SFX_BUTTON_CLICK);
        HideScreen();
    }

    public void OnBtnWatchAd() {
        AudioHelper.PlaySfx(GlobalDefines.AUDIO_SFX_BUTTON_CLICK);
        _isWatchingAd = true;
        // The callback runs once the ad ends; GiveReward is called only when rewarded is true, and
        // the screen hides either way.
        ProjectAdFacade.ShowRewardVideoAd(_adPlacementID, (bool rewarded) => {
            _isWatchingAd = false;

            if (rewarded) {
                GiveReward();
            }

            HideScreen();
        });
    }

    protected override void OnShowScreen() {
        base.OnShowScreen();
        // _pTile must be set before the screen shows, since its icon is read here.
        _adImg.sprite = _pTile._pAdIcon;
        _panelCanvas.alpha = 0f;
        // The panel is reset to transparent first, so the 0.25 second fade starts from 0 on every
        // show.
        _panelCanvas.DOFade(1f, 0.25f);
        // Ad availability is checked once, at show time, to decide whether the not-ready notice
        // shows.
        _adNotReady.SetActive(!ProjectAdFacade.IsRewardVideoAdAvailable(_adPlacementID));
    }

    protected override void OnExitScreen() {
        base.OnExitScreen();
    }

    /// <summary>
    /// The tile is unlocked for the ad, as if bought.
    /// </summary>
    private void GiveReward() {
        _pTile.Unlock(true);
    }

    private const string DEBUG_LOG_PREFIX = "[ScreenOverlayTileAd] ";

    [SerializeField]
    private Image _adImg;

    [SerializeField]
    private CanvasGroup _panelCanvas;

    [SerializeField]
    private GameObject _adNotReady;

    [SerializeField]
    private string _adPlacementID = "REWARD_VIDEO";

    private bool _isWatchingAd;
}
