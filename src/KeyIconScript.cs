/*
 * Loads a key icon sprite chosen by index and by the selected language, and fades it toward half
 * transparency when greyed out. Init picks and loads the sprite. SetGrayout sets the target, and
 * Update moves grayOutFactor between 0 and 1 at grayOutSpeed per second, rewriting the sprite
 * alpha while it moves.
 */
using UnityEngine;

public class KeyIconScript : MonoBehaviour {

    public string filePath;
    public string[] fileNames;


	public float grayOutSpeed = 1.0f;

    private bool grayoutEnable = true;

    public SpriteRenderer spriteRenderer;

    private bool toGrayout;
    private float grayOutFactor;

    private LocalizationManager localizationManager;

    public void Init(int spell)
    {
        // A negative index selects the last file name; any other index must be below
        // fileNames.Length.
        int spellFileNameIndex = spell;
        if (spellFileNameIndex < 0)
        {
            spellFileNameIndex = fileNames.Length - 1;
        }

        localizationManager = FindObjectOfType<LocalizationManager>();
        string language = localizationManager.GetSelectedLanguageCode();

        // Tries a language-suffixed resource first, so filePath "Keys/", name "k1" and code "en"
        // give "Keys/k1_en", then falls back to the unsuffixed path.
        Sprite sprite = Resources.Load<Sprite>(filePath + fileNames[spellFileNameIndex] + "_" + language);
        if(sprite == null)
        {
            sprite = Resources.Load<Sprite>(filePath + fileNames[spellFileNameIndex]);
        }

        spriteRenderer.sprite = sprite;
    }
	
    public void SetVisible(bool visible)
    {
        gameObject.SetActive(visible);
    }

    public void SetGrayoutEnable(bool enable)
    {
        grayoutEnable = enable;
    }

    public void SetGrayout(bool grayout)
    {
        toGrayout = grayout;
    }

    private void UpdateGrayout()
    {
        // Factor 0 gives alpha 1 and factor 1 gives alpha 0.5.
        spriteRenderer.color = new Color(1, 1, 1, 1 - grayOutFactor * 0.5f);
    }

    // Update is called once per frame
    public void Update () {
		if(toGrayout && grayOutFactor < 1.0f && grayoutEnable)
        {
            grayOutFactor += Time.deltaTime * grayOutSpeed;
            if(grayOutFactor >= 1.0f)
            {
                grayOutFactor = 1.0f;
            }
            UpdateGrayout();
        }

        // With grayout disabled this branch runs whatever toGrayout says, pulling the icon back to
        // full alpha; at speed 1 a full fade takes one second.
        if(!toGrayout && grayOutFactor > 0.0f || !grayoutEnable)
        {
            grayOutFactor -= Time.deltaTime * grayOutSpeed;
            if (grayOutFactor < 0.0f)
            {
                grayOutFactor = 0.0f;
            }
            UpdateGrayout();
        }
	}
}
