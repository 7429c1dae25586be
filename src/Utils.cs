/*
 * Static helpers for a Unity 2D game built on tk2d sprites and DOTween: converting sprite bounds
 * to screen rectangles, grabbing screen pixels, tweening position, scale, alpha and tiled sizes,
 * picking random values, mapping touch types to arrow sprites and localized ability text, and
 * probing connectivity. The tween helpers return or start DOTween tweens and leave their lifetime
 * to DOTween. Several methods reuse the static scratch fields, overwriting them on each call and
 * reading them back only within that same call.
 */
using DG.Tweening;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class Utils {
    /// <summary>
    /// Scratch vector overwritten by ScaleAnim and the SetLocal helpers; it holds no state between
    /// calls.
    /// </summary>
    static Vector3      _vec3;
    static Bounds       _bounds;
    
    /// <summary>
    /// Holds the most recent snapshot texture; each TakeSnapshot call replaces it with a new one.
    /// </summary>
    static Texture2D    _texture;
    static float        _parentX;

    /*--------------------------------------------------------------------*/
    #region METHODS
    /*--------------------------------------------------------------------*/
    public static Rect BoundsToScreenRect(tk2dBaseSprite sprite) {
        // Bounds are taken relative to the sprite, then shifted by the UI controller's world x so
        // the UI camera projects them at the right place.
        _bounds     = sprite.GetUntrimmedBounds();
        _parentX    = GameManager.Instance.uiController.transform.position.x;
        
        Vector3 a   = GameManager.Instance.uiController.uiCamera.WorldToScreenPoint(new Vector3(_bounds.min.x + _parentX, _bounds.max.y, 0));
        Vector3 b   = GameManager.Instance.uiController.uiCamera.WorldToScreenPoint(new Vector3(_bounds.max.x + _parentX, _bounds.min.y, 0));
        
        // Screen points have a bottom-left origin, so y is flipped into a top-left origin; e.g.
        // a=(100,400), b=(300,250) on a 600-pixel screen gives Rect(100,200,200,150).
        return new Rect(a.x, Screen.height - a.y, b.x - a.x, a.y - b.y);
    }

    /// <summary>
    /// A coroutine that must be started with StartCoroutine; the texture goes to the callback, not
    /// the return value.
    /// </summary>
    public static IEnumerator TakeSnapshot(float x, float y, float width, float height, Action<Texture2D> result) {
        // ReadPixels needs the frame fully rendered, so reading waits until the end of the frame.
        yield return new WaitForEndOfFrame();
        
        _texture = new Texture2D((int)width, (int)height, TextureFormat.RGB24, false);
        _texture.ReadPixels(new Rect(x, y, width, height), 0, 0);
        _texture.Apply();
        
        result(_texture);
    }

    /// <summary>
    /// Showing activates the object before sliding so the move is visible; hiding slides first and
    /// deactivates only when the tween completes.
    /// </summary>
    public static void SlideX(Transform tf, float duration, float endX, bool toogleActiveVal) {
        if (toogleActiveVal) {
            tf.gameObject.SetActive(true);
            
            tf.DOLocalMoveX(endX, duration).SetEase(Ease.Linear);
        } else {
            tf.DOLocalMoveX(endX, duration).SetEase(Ease.Linear).OnComplete(() => {
                ToggleEnabled(tf, toogleActiveVal);
            });
        }
    }

    private static void ToggleEnabled(Transform target, bool value) {
        target.gameObject.SetActive(value);
    }

    /// <summary>
    /// The scale snaps to the start value before tweening, so a scale animation already running is
    /// visually restarted; z stays 1.
    /// </summary>
    public static void ScaleAnim(Transform tf, float time, float scaleStart, float scaleEnd) {
        tf.localScale   = new Vector3(scaleStart, scaleStart, 1);
        _vec3           = new Vector3(scaleEnd, scaleEnd, 1);
        
        tf.DOScale(_vec3, time).SetEase(Ease.Linear);
    }

    public static void SetLocalX(Transform transform, float val) {
        _vec3   = transform.localPosition;
        _vec3.x = val;

        transform.localPosition = _vec3;
    }

    public static void SetLocalY(Transform transform, float val) {
        _vec3   = transform.localPosition;
        _vec3.y = val;

        transform.localPosition = _vec3;
    }

    public static void SetLocalZ(Transform transform, float val) {
        _vec3   = transform.localPosition;
        _vec3.z = val;

        transform.localPosition = _vec3;
    }
    /// <summary>
    /// Maps a value to a level: 100 and above gives 2, 75 up to 100 gives 1, anything lower gives
    /// 0, e.g. 80 gives 1.
    /// </summary>
    public static int PointsToBobbleFormat(float val) {
        int lvl = 0;

        if (val >= 100) {
            lvl = 2;
        } else if (val >= 75) {
            lvl = 1;
        }

        return lvl;
    }

    public static List<eTouchType> GetRandomSequenceList(int size) {
        List<eTouchType> list = new List<eTouchType>();

        for (int i = 0; i < size; i++) {
            // The int overload of Random.Range excludes its maximum, so only enum values 1 to 4
            // are produced; a size of zero or less returns an empty list.
            list.Add((eTouchType)UnityEngine.Random.Range(1, 5));
        }

        return list;
    }

    /// <summary>
    /// Each swipe rotation is the mirror of SetArrowSprite's; the click case swaps the sprite
    /// without resetting rotation, so any earlier rotation stays.
    /// </summary>
    public static void SetArrowSpriteInversed(tk2dSprite target, Transform tf, eTouchType type) {
        switch (type) {
            case eTouchType.USER_CLICK:
                target.SetSprite(Const.SPRITE_CLICK);
                break;
            case eTouchType.USER_SWIPE_LEFT:
                target.SetSprite(Const.SPRITE_ARROW_UP);
                tf.localRotation = Quaternion.Euler(0, 0, -90);
                break;
            case eTouchType.USER_SWIPE_RIGHT:
                target.SetSprite(Const.SPRITE_ARROW_UP);
                tf.localRotation = Quaternion.Euler(0, 0, 90);
                break;
            case eTouchType.USER_SWIPE_UP:
                target.SetSprite(Const.SPRITE_ARROW_UP);
                tf.localRotation = Quaternion.Euler(0, 0, 180);
                break;
            case eTouchType.USER_SWIPE_DOWN:
                target.SetSprite(Const.SPRITE_ARROW_UP);
                tf.localRotation = Quaternion.Euler(0, 0, 0);
                break;
            default:
                break;
        }
    }

    public static Tween AnimateDimensions(tk2dTiledSprite tiledSprite, Vector2 toDimension, float time) {
        // Tweens through a getter and setter because dimensions is a plain property DOTween has no
        // shortcut for.
        return DOTween.To(() => tiledSprite.dimensions, x => tiledSprite.dimensions = x, toDimension, time);
    }

    public static Tween FadeInSprite(tk2dBaseSprite sprite, float duration, float delay = 0f, bool forceFromZero = false, float finalAlphaVal = 1f, Ease ease = Ease.OutSine) {
        // Forcing zero first makes the fade start from invisible; otherwise it starts from the
        // current alpha.
        if (forceFromZero) {
            Color _c = sprite.color;
            _c.a = 0;
            sprite.color = _c;
        }

        // The target keeps the sprite's current RGB and changes only alpha, so the tween fades
        // without tinting.
        Color c = sprite.color;
        c.a = finalAlphaVal;

        return DOTween.To(() => sprite.color, x => sprite.color = x, c, duration).SetDelay(delay).SetEase(ease);
    }

    public static Tween FadeOutSprite(tk2dBaseSprite sprite, float duration, float delay = 0f, bool forceFromOne = false) {
        // Forcing full alpha first makes the fade always span the whole range.
        if (forceFromOne) {
            Color _c = sprite.color;
            _c.a = 1f;
            sprite.color = _c;
        }

        Color c = sprite.color;
        c.a = 0f;

        return DOTween.To(() => sprite.color, x => sprite.color = x, c, duration).SetDelay(delay).SetEase(Ease.OutSine);
    }

    public static void SetArrowSprite(tk2dSprite target, Transform tf, eTouchType type) {
        switch (type) {
            case eTouchType.USER_CLICK:
                target.SetSprite(Const.SPRITE_CLICK);
                break;
            case eTouchType.USER_SWIPE_LEFT:
                target.SetSprite(Const.SPRITE_ARROW_UP);
                tf.localRotation = Quaternion.Euler(0, 0, 90);
                break;
            case eTouchType.USER_SWIPE_RIGHT:
                target.SetSprite(Const.SPRITE_ARROW_UP);
                tf.localRotation = Quaternion.Euler(0, 0, -90);
                break;
            case eTouchType.USER_SWIPE_UP:
                target.SetSprite(Const.SPRITE_ARROW_UP);
                tf.localRotation = Quaternion.Euler(0, 0, 0);
                break;
            case eTouchType.USER_SWIPE_DOWN:
                target.SetSprite(Const.SPRITE_ARROW_UP);
                tf.localRotation = Quaternion.Euler(0, 0, 180);
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// Messages print only in development builds and are dropped in release builds.
    /// </summary>
    public static void Log(string message) {
        if (Debug.isDebugBuild) {
            Debug.Log(message);
        }
    }

    public static Vector2 Vector3To2(Vector3 vec3) {
        return new Vector2(vec3.x, vec3.y);
    }

    public static Vector3 Vector2To3(Vector2 vec2, float z = 0) {
        return new Vector3(vec2.x, vec2.y, z);
    }

    public static float RandomNumber(float min, float max) {
        return UnityEngine.Random.Range(min, max);
    }

    public static T GetRandomEnum<T>() {
        Array A         = Enum.GetValues(typeof(T));

        // The int Random.Range excludes the array length, so each enum value is equally likely.
        return (T)A.GetValue(UnityEngine.Random.Range(0, A.Length));
    }

    /// <summary>
    /// Weighted pick: weights are summed in order until the running total passes a random value in
    /// 0 to 1. With weights 0.2, 0.5, 0.3 and a draw of 0.6, totals go 0.2 then 0.7, so the second
    /// entry's index is returned.
    /// </summary>
    public static int RandomIndexWithPercentage(ProbValues[] percentages) {
        if (percentages == null || percentages.Length == 0) {
            throw new System.ArgumentException("percentages cannot be null or empty", "percentages");
        } else if (percentages.Any(n => n.prob < 0)) {
            throw new System.ArgumentException("percentages should be non-negative");
        }

        float randomValue = UnityEngine.Random.Range(0f, 1f);
        float tempValue = 0f;

        for (int i = 0; i < percentages.Length; i++) {
            tempValue += percentages[i].prob;

            if (tempValue > randomValue) {
                // Returns the entry's stored index, not its position in the array.
                return percentages[i].index;
            }
        }

        // Reached when the weights sum to no more than the drawn value, such as when they total
        // under 1.
        throw new System.Exception("Unexpected");
    }

    /// <summary>
    /// Same weighted pick as the array overload, for lists.
    /// </summary>
    public static int RandomIndexWithPercentage(List<ProbValues> percentages) {
        if (percentages == null || percentages.Count == 0) {
            throw new System.ArgumentException("percentages cannot be null or empty", "percentages");
        } else if (percentages.Any(n => n.prob < 0)) {
            throw new System.ArgumentException("percentages should be non-negative");
        }

        float randomValue = UnityEngine.Random.Range(0f, 1f);
        float tempValue = 0f;

        for (int i = 0; i < percentages.Count; i++) {
            tempValue += percentages[i].prob;

            if (tempValue > randomValue) {
                return percentages[i].index;
            }
        }

        // The drawn value is included so a failed pick can be traced to the weights.
        throw new System.Exception("Unexpected :" + randomValue);
    }

    public static void RemoveAllChildren(Transform parent) {
        // Children are gathered first so the Transform is not iterated while objects are being
        // destroyed.
        List<GameObject> temp = new List<GameObject>();

        foreach (Transform child in parent) {
            temp.Add(child.gameObject);
        }

        // Destroy is deferred until the end of the frame, so the children still appear under the
        // parent for the rest of this frame.
        temp.ForEach(child => GameObject.Destroy(child));
    }

    public static string GetAbilityDescription(eSkinAbility ab) {
        if (ab == eSkinAbility.WIDE_ATTACK_RANGE) {
            return tk2dLocalization.Localize("ab_desc_wide_attack");
        } else if (ab == eSkinAbility.SUPER_DASH) {
            return tk2dLocalization.Localize("ab_desc_super_dash");
        } else if (ab == eSkinAbility.LIFE_2X) {
            return tk2dLocalization.Localize("ab_desc_life_2x");
        } else if (ab == eSkinAbility.EASY_BOSSES) {
            return tk2dLocalization.Localize("ab_desc_easy_bosses");
        } else if (ab == eSkinAbility.SLOWMO_RED) {
            return tk2dLocalization.Localize("ab_desc_slowmo_red");
        } else if (ab == eSkinAbility.SLOWMO_ROTATE) {
            return tk2dLocalization.Localize("ab_desc_slowmo_rotate");
        } else if (ab == eSkinAbility.DOUBLE_KILL) {
            return tk2dLocalization.Localize("ab_desc_double_kill");
        } else if (ab == eSkinAbility.TRIPLE_KILL) {
            return tk2dLocalization.Localize("ab_desc_triple_kill");
        } else if (ab == eSkinAbility.POWER_PUSH) {
            return tk2dLocalization.Localize("ab_desc_power_push");
        } else if (ab == eSkinAbility.DASH_EXTRA_POINTS) {
            return tk2dLocalization.Localize("ab_desc_dash_extra_points");
        } else if (ab == eSkinAbility.FASTER_POWER_MODE) {
            return tk2dLocalization.Localize("ab_desc_faster_power_mode");
        }

        // Any ability not matched above, including values added to the enum later, gets the
        // default description.
        return tk2dLocalization.Localize("ab_desc_default");
    }

    /// <summary>
    /// Makes a blocking web request each time it is read, so reading it stalls the calling thread
    /// until the request succeeds or fails.
    /// </summary>
    public static bool CheckForInternetConnection {
        get {
            System.Net.WebClient WC = null;
            System.IO.Stream File = null;

            try {
                WC = new System.Net.WebClient();
                File = WC.OpenRead("http://www.google.com");
                
                return true;
            } catch (System.Net.WebException e) {
                Utils.Log("INTERNET ERROR: " + e);
                return false;
            } finally {
                // The client and stream are disposed whether or not the request succeeded.
                if (WC != null) {
                    WC.Dispose();
                }

                if (File != null) {
                    File.Dispose();
                }
            }
        }
    }

    #endregion
}

/// <summary>
/// One weighted option for RandomIndexWithPercentage: a non-negative weight and the value returned
/// when it is picked.
/// </summary>
public class ProbValues {
    public float prob;
    public int index;

    public ProbValues(float pprob, int iindex) {
        prob    = pprob;
        index   = iindex;
    }
}
