/*
 * Slides UI panels in and out along one axis over moveTime seconds of unscaled time, with each
 * move running as its own coroutine. Start sets the travel distances: height from targetHeight,
 * and width from the screen's aspect ratio, so moves need Start to have run first. A shared
 * counter of running moves lets Update broadcast one start message when the first move begins and
 * one end message when the last finishes.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;

public class MenuTransitioner : MonoBehaviour {

    public Image[] images;

    private int width;
    private int height;
    /// <summary>
    /// Count of running MovePanelCo coroutines; menusMovingPrevious holds last frame's value so
    /// Update can detect changes.
    /// </summary>
    private int menusMoving;
    private int menusMovingPrevious;

    public float moveTime = .5f;
    public int targetHeight = 800;

    void Start () {
        ChangeColors();
        height = targetHeight;
        // Width keeps the screen's aspect at the fixed height; for example, a height of 800 on a
        // 1920x1080 screen gives 1422.
        width = (int)((float)height * ((float) Screen.width / (float) Screen.height));
    }

    private void ChangeColors () {
        for (int i = 0; i < images.Length; i ++) {
            images[i].color = GameData.buttonColor;
        }
    }

    public void MovePanelLTRIn (RectTransform pnl_toMove) {
        MovePanel (Direction.Right, true, pnl_toMove);
    }

    public void MovePanelRTLIn (RectTransform pnl_toMove) {
        MovePanel (Direction.Left, true, pnl_toMove);
    }

    public void MovePanelLTROut(RectTransform pnl_toMove) {
        MovePanel(Direction.Right, false, pnl_toMove);
    }

    public void MovePanelRTLOut(RectTransform pnl_toMove) {
        MovePanel(Direction.Left, false, pnl_toMove);
    }

    public void MovePanelUTDIn (RectTransform pnl_toMove) {
        MovePanel (Direction.Down, true, pnl_toMove);
    }

    public void MovePanelDTUIn(RectTransform pnl_toMove) {
        MovePanel(Direction.Up, true, pnl_toMove);
    }

    public void MovePanelUTDOut(RectTransform pnl_toMove) {
        MovePanel(Direction.Down, false, pnl_toMove);
    }

    public void MovePanelDTUOut(RectTransform pnl_toMove) {
        MovePanel(Direction.Up, false, pnl_toMove);
    }

    public void MovePanel (Direction moveDirection, bool movingIn, RectTransform pnl_toMove) {
        StartCoroutine (MovePanelCo (moveDirection, movingIn, pnl_toMove));
    }

    public void HidePanel(RectTransform pnl_toHide) {
        // Parks the panel one full height below the centre.
        pnl_toHide.anchoredPosition = new Vector2(0, -height);
    }

    public void ShowPanel(RectTransform pnl_toShow) {
        pnl_toShow.anchoredPosition = new Vector2(0, 0);
    }

    /// <summary>
    /// The direction names where the panel travels. Left in starts one width to the right and ends
    /// centred, Left out ends one width to the left, and Up and Down use height the same way.
    /// </summary>
    private IEnumerator MovePanelCo (Direction moveDirection, bool movingIn, RectTransform pnl_toMove) {
        menusMoving ++;

        float start = 0;
        float end = 0;

        if (moveDirection == Direction.Left && movingIn) {
            start = width;
            end = 0;
        } else if (moveDirection == Direction.Left && !movingIn) {
            start = 0;
            end = -width;
        } else if (moveDirection == Direction.Right && movingIn) {
            start = -width;
            end = 0;
        } else if (moveDirection == Direction.Right && !movingIn) {
            start = 0;
            end = width;
        } else if (moveDirection == Direction.Up && movingIn) {
            start = -height;
            end = 0;
        } else if (moveDirection == Direction.Up && !movingIn) {
            start = 0;
            end = height;
        } else if (moveDirection == Direction.Down && movingIn) {
            start = height;
            end = 0;
        } else if (moveDirection == Direction.Down && !movingIn) {
            start = 0;
            end = -height;
        }

        float delta = 0;
        float ratio;
        float dist;

        while (delta < moveTime)
        {

            // Clamping makes the last step land exactly on end. Unscaled time keeps menus moving
            // when the time scale is 0.
            delta += Time.unscaledDeltaTime;
            if (delta > moveTime) {
                delta = moveTime;
            }

            ratio = delta / moveTime;

            dist = Mathf.Lerp (start, end, ratio);

            // The other axis is forced to 0, so a panel is placed centred on it.
            if (moveDirection == Direction.Left || moveDirection == Direction.Right) {
                pnl_toMove.anchoredPosition = new Vector2(dist, 0);
            } else {
                pnl_toMove.anchoredPosition = new Vector2(0, dist);
            }

            yield return null;
        }

        // Every outgoing panel ends parked below, whichever way it left.
        if (!movingIn) {
            HidePanel (pnl_toMove);
        }

        menusMoving --;
    }

    void Update () {
        // Broadcasts only when the count changes to or from zero, so overlapping moves give a
        // single started and ended pair. A move with moveTime of 0 or less starts and ends within
        // one call, so Update never sees it.
        if (menusMoving != 0 && menusMovingPrevious == 0) {
            Messenger.Broadcast(Message.OnGuiTransitionSetStarted);
        } else if (menusMoving == 0 && menusMovingPrevious != 0) {
            Messenger.Broadcast(Message.OnGuiTransitionSetEnded);
        }
        menusMovingPrevious = menusMoving;
    }

}
