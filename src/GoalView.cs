/*
 * Displays one level goal: an icon sized per element type, a remaining-count label, a check mark
 * once the goal is met and a filled look after the first collected item. init sets the icon,
 * applies current progress and turns on the map's ground decoration; setParent places the view in
 * the layout for the current orientation and offsets it by sibling position. AnimateTaking pulses
 * the view, then applies new progress, and subclasses can override the offset, fill and pulse
 * steps.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class GoalView : GoalAbstractView {
    public GameObject image;
    public TMPro.TextMeshProUGUI text;
    public Transform tMainChild;
    public Transform tSign;

    public GameObject gFill;
    public GameObject gCheckMark;

    public GameObject gGrass;
    public GameObject gSand;
    public GameObject gSnow;

    private ElementType elementType;

    [Inject]
    public GoalSpriteProvider goalSpriteProvider { get; set; }

    public GoalView() {
    }

    public override void init(GoalData goalData, ObjectiveAbstractView objectiveView, MapNumber mapNumber) {
        base.init(goalData, objectiveView, mapNumber);

        Sprite goalSprite = goalSpriteProvider.fetch(goalData.elementDescriptor);
        elementType = goalData.elementDescriptor.type;
        // Each branch gives the icon a fixed rect size in UI units for that type's artwork; any
        // other type gets a 36 by 36 square.
        if(elementType == ElementType.COLOR_CHANGING) {
            setImageSprite(goalSprite, new Vector2(53.8f, 38f));
        } else if(elementType == ElementType.BLOCKER_DJEMBE_DRUM) {
            setImageSprite(goalSprite, new Vector2(48.4f, 38f));
        } else if(elementType == ElementType.KAKAPO) {
            setImageSprite(goalSprite, new Vector2(48.24f, 35.1f));
        } else if(elementType == ElementType.TORCH) {
            setImageSprite(goalSprite, new Vector2(40.8f, 51.12f));
        } else if(elementType == ElementType.CACTUS_FLOWER) {
            setImageSprite(goalSprite, new Vector2(52.6f, 40.8f));
        } else if(elementType == ElementType.SPIDER) {
            setImageSprite(goalSprite, new Vector2(49.6f, 37.2f));
        } else if(elementType == ElementType.FRUIT_PLATE) {
            setImageSprite(goalSprite, new Vector2(31.1f, 45.7f));
        } else if(elementType == ElementType.PAPER_LANTERN_LAMP) {
            setImageSprite(goalSprite, new Vector2(47.52f, 35.1f));
        } else if(elementType == ElementType.BUTTERFLY) {
            setImageSprite(goalSprite, new Vector2(48.24f, 38.34f));
        } else if(elementType == ElementType.STONE_ROCK) {
            setImageSprite(goalSprite, new Vector2(45.9f, 40.14f));
        } else {
            setImageSprite(goalSprite, new Vector2(36f, 36f));
        }
        
        // Run once here so a goal that already has progress starts with the right label, check
        // mark and fill.
        OnGoalResultChanged(goalData);
       
        // Ground decoration: rainforest shows grass, winter shows snow, and every other map number
        // shows sand.
        if(mapNumber == MapNumber.RAINFOREST_MAP) {
            if (gGrass != null) {
                gGrass.SetActive (true);
            }
        } else if(mapNumber == MapNumber.WINTER_MAP) {
            if(gSnow != null) {
                gSnow.SetActive(true);
            }
        } else {
            if(gSand != null) {
                gSand.SetActive (true);
            }
        }
    }

    protected override void Awake() {
        // Called with no data, so total is 0 and the label starts empty until real progress
        // arrives.
        SetAmount();
    }

    private void SetAmount(GoalData? goalData = null) {
        if(text != null) {
            // Shows what is left to collect: plan 10 and fact 3 gives "7"; once fact reaches plan
            // the difference is 0 or below and the label is cleared.
            int total = goalData != null ? goalData.Value.plan - goalData.Value.fact : 0;
            text.text = total > 0 ? total.ToString() : string.Empty;
        }
    }

    private void setImageSprite(Sprite sprite, Vector2 mySize) {
        if(image != null) { 
            Image goalImage = image.GetComponent<Image>();

            if(goalImage != null) {
                goalImage.sprite = sprite;
                goalImage.GetComponent<RectTransform>().sizeDelta = mySize;
            }
        }
    }

    public void setParent(GoalListView view) {
        // Defaults to the list view itself; kept when there is no OrientationAnchor or the
        // orientation is neither Portrait nor LandscapeLeft.
        GameObject parentGameObject = view.gameObject;

        OrientationAnchor anchor = GetComponent<OrientationAnchor>();
        if (anchor != null) {
            anchor.portraitParent = view.portraitLayout;
            anchor.landscapeParent = view.landscapeLayout;
            if (anchor.screenOrientation == ScreenOrientation.Portrait) {
                if(anchor.portraitParent != null) {
                    parentGameObject = anchor.portraitParent;
                }
            } else if (anchor.screenOrientation == ScreenOrientation.LandscapeLeft) {
                if(anchor.landscapeParent != null) {
                    parentGameObject = anchor.landscapeParent;
                }
            }
        }

        if(parentGameObject != null && gameObject != null) {
            gameObject.transform.SetParent(parentGameObject.transform);
            gameObject.transform.localScale = Vector3.one;

            // Must follow SetParent, because the offsets are chosen from the sibling index among
            // the new parent's children.
            AdjustOffset();
        }
    }

    protected virtual void AdjustOffset() {
        if(tMainChild != null) {
            // Zigzag by sibling position: indices 0, 1, 2, 3 give vertical offsets 0, -15, 0, -15.
            if(transform.GetSiblingIndex() % 2 == 1) {
                tMainChild.localPosition = new Vector3(0f, -15f);
            }
            else {
                tMainChild.localPosition = new Vector3(0f, 0f);
            }
        }

        if(tSign != null && transform.GetSiblingIndex() > 1) {
            tSign.localScale = new Vector3(-1f, 1f, 1f);
        }
    }

    public override void OnGoalResultChanged(GoalData goalData) {
        SetAmount(goalData);
        // Only exact equality shows the mark; it grows from zero to full size over 0.5 s with an
        // overshooting ease, replaying on every call while fact equals plan.
        if(goalData.fact == goalData.plan) {
            if (!gCheckMark.activeSelf) {
                gCheckMark.SetActive(true);
            }

            gCheckMark.transform.localScale = Vector3.zero;
            DOTween.Sequence().Append(gCheckMark.transform.DOScale(Vector3.one, 0.5f).SetEase(Ease.OutBack));
        }
        
        // Any collected item, not only completion, switches the view to its filled look.
        if(goalData.fact > 0) {
            FillTheBasket();
        }
    }

    public virtual void FillTheBasket() {
        tSign.gameObject.SetActive(false);
        image.SetActive(false);

        gFill.SetActive(true);
        gFill.GetComponent<Image>().SetNativeSize();                
    }

    public override void AnimateTaking(GoalData? goalData = null) {
        // Pulse to 110% and back, 0.1 s each, so new progress appears 0.2 s after the call.
        Sequence sequence = DOTween.Sequence()
            .Append(transform.DOScale(Vector3.one * 1.1f, 0.1f))
            .Append(transform.DOScale(Vector3.one, 0.1f));
        
        if(goalData != null) {
            sequence.AppendCallback(() => OnGoalResultChanged(goalData.Value));
        }
    }

    public ElementType GetElementType() {
        return elementType;
    }
}
