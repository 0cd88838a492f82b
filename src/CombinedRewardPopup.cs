/*
 * Shows the end-of-match reward popup: a progress slider animates prestige gained toward the next
 * division, next to the division and arena icons, the chest and the gold. Open (or Setup_Tutorial)
 * fills the fields that Update then reads. From those fields Update eases the slider, the fan
 * counters and the tick sound toward their end values. When the bar reaches the next division's
 * point, it fires the glow and particle effects once. OnContinueButton compares the division from
 * before the match with the current rank to choose the next scene.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using DG.Tweening;
using DarkTonic.MasterAudio;
using System.Collections.Generic;
using GA;

public class CombinedRewardPopup : IBattleSceneUI
{
	// references
	public IconResource icons;
	public Image lastDivLogo;
	public Image nextDivLogo;
	public RectTransform anchorPrevious;
	public RectTransform anchorNext;
	public Image lastArena;
	public Image nextArena;
	public Image nextArenaDistantImage;
	public GameObject nextArenaDistantContainer;
	public Image chest;
	public GameObject rewardChest;
	public Text gold;
	public Text fans;
	public Text fanChange;

	public Slider firstSlider;
	public Slider lastSlider;
	public Slider mainSlider;

	public DoozyUI.UIElement UiElement;
	public DoozyUI.UIElement[] animatedUiComponents;

	public Image nextArenaGlow;
	public Image nextPointGlow;
	public Image nextDivGlow;
	public DoozyUI.UIElement nextArenaGlowAnimatedElement;
	public DoozyUI.UIElement nextPointGlowAnimatedElement;
	public DoozyUI.UIElement nextDivGlowAnimatedElement;
	public ParticleSystem divisionUpParticles;

	public DoozyUI.UIElement fullChestOverlay;

	/// <summary>
	/// Normalized slider positions for the prestige before and after the match, as returned by
	/// calculateSliderPoint.
	/// </summary>
	private float startVal, endVal;
	private Slider activeSlider;

	// player division values and transition
	private float bottomVal, topVal, botDiv, topDiv, divInterval;
	/// <summary>
	/// startPrestige and prestigeDelta are animated in place by Update, so initialPrestige keeps
	/// the pre-match value for OnContinueButton.
	/// </summary>
	private float startPrestige, endPrestige, initialPrestige, prestigeDelta;

	/// <summary>
	/// Slider position where topDiv lands; crossing it triggers the next-division effects.
	/// </summary>
	private float endPointNormalized;
	private float animationTimer = 0.0f;
	/// <summary>
	/// Number of divisions from the shown one to the first division with a different arena; 0 when
	/// none is found.
	/// </summary>
	private int arenaDistance= 0;
	public float sliderAnimationDuration= 2.0f;
	public float sliderAnimationDelay = 1.0f;
	
	private bool glowAnimationsStarted;
	private bool runUpdate = false;
	/// <summary>
	/// Keeps _BarTickingSound from starting a second tick while one is still playing.
	/// </summary>
	private bool lockTickSound= false;

	/** MonoBehaviour functions **/
	void Start()
	{
		UiElement.onInAnimationsFinish.AddListener(OnOpen);
		UiElement.onOutAnimationsFinish.AddListener(OnClose);
	}

	private void setup(bool reward)
	{
		// If the match lifted the player into a new division, the rank is stepped back one so the
		// bar shows the division the player started in. The same step-back happens at or above the
		// max division.
		int currentDivision = PlayerCloud.GetPrestigeCurrentRank("free_for_all");

		prestigeDelta = GA.Modules.Prestige.PrestigeWalletModule.GetPrestigeItem("free_for_all").difference;
		endPrestige = GA.Modules.Prestige.PrestigeWalletModule.GetPrestigeItem("free_for_all").prestige;

		startPrestige = endPrestige - prestigeDelta;
		initialPrestige = startPrestige;
		
		if(startPrestige < MetaCloud.GetPrestigeLastAmount(currentDivision) || currentDivision >= MetaCloud.GetMaxDivision())
		{
			currentDivision --;
		}
		
		botDiv = MetaCloud.GetPrestigeLastAmount(currentDivision);
		topDiv = MetaCloud.GetPrestigeNextAmount(currentDivision);
		divInterval = topDiv - botDiv;
		
		// The anchors mark where the previous and next icons sit on the bar. Their distances from
		// the bar ends are margins that the value range is stretched over.
		float anchoredPrevious = Mathf.Abs(anchorPrevious.anchoredPosition.x);
		float anchoredNext = Mathf.Abs(anchorNext.anchoredPosition.x);
		float totalSliderSize = mainSlider.GetComponent<RectTransform>().rect.width;

		float spareSpace = totalSliderSize - anchoredPrevious - anchoredNext;
		// Example: width 1000, both margins 100, division 0..800. For the middle slider, bottomVal
		// is -100 and topVal is 900, so 0 maps to 0.1 and 800 maps to 0.9, which equals this
		// value.
		endPointNormalized = 1.0f - (anchoredNext / totalSliderSize);

		firstSlider.gameObject.SetActive(false);
		mainSlider.gameObject.SetActive(false);
		lastSlider.gameObject.SetActive(false);

		Debug.Log ("Player division:" + currentDivision);

		// The first slider has no left margin, so botDiv sits at 0. The last slider has no right
		// margin, so topDiv sits at 1.
		if(currentDivision < 1)
		{
			activeSlider = firstSlider;
			
			topVal = topDiv + anchoredNext / spareSpace * divInterval;
			bottomVal = botDiv;
		}
		else if (currentDivision >= GA.MetaCloud.GetMaxDivision() - 1)
		{
			Debug.Log("Showed last slider");
			activeSlider = lastSlider;

			topVal = topDiv;
			bottomVal = botDiv - anchoredPrevious / spareSpace * divInterval;
		}
		else
		{
			activeSlider = mainSlider;

			topVal = topDiv + anchoredNext / spareSpace * divInterval;
			bottomVal = botDiv - anchoredPrevious / spareSpace * divInterval;
		}
		activeSlider.gameObject.SetActive(true);
		
		rewardChest.SetActive(reward);
		startVal = this.calculateSliderPoint(startPrestige);
		endVal = this.calculateSliderPoint(endPrestige);
		activeSlider.value = startVal;

		// If the next division has no icon, the current logo is reused, so the glow still has a
		// sprite.
		if(icons.GetByName("division_" + currentDivision) != null)
		{
			lastDivLogo.sprite = icons.GetByName("division_" + currentDivision).image;
		}
		if(icons.GetByName("division_" + (currentDivision + 1)) != null)
		{
			nextDivLogo.sprite = icons.GetByName("division_" + (currentDivision + 1)).image;
		}
		else
		{
			nextDivLogo.sprite = lastDivLogo.sprite;
		}
		nextDivGlow.sprite = nextDivLogo.sprite;

		fans.text = string.Format("{0:f0}", startPrestige);
		fanChange.text = string.Format("{0:f0}", prestigeDelta);

		// arena icons
		int lastArenaId = ArenaByDivision.GetData(currentDivision);
		lastArena.sprite = icons.GetByName("arena_" + lastArenaId).image;

		int nextArenaId = -1;
		arenaDistance = 0;
		List<int> pointsPerRank = MetaCloud.gs_mdo.GetIntList("prestige_arena_table");

		// Walks forward from the shown division to the first one whose arena differs. For example,
		// the current division 3 in arena 2 and division 5 in arena 3 give an arenaDistance of 2.
		for(int i = currentDivision; i < pointsPerRank.Count; i++)
		{
			int arenaOfDivision = ArenaByDivision.GetData(i);
			if(arenaOfDivision != lastArenaId)
			{
				nextArenaId = arenaOfDivision;
				arenaDistance = i - currentDivision;
				break;
			}
		}

		if(nextArenaId != -1)
		{
			// An arena one division away gets the near image and a glow sprite. Farther arenas use
			// the distant container, which has no glow.
			if(arenaDistance <= 1)
			{
				nextArena.gameObject.SetActive(true);
				nextArenaDistantContainer.SetActive(false);

				nextArena.sprite = icons.GetByName("arena_" + nextArenaId).image;
				nextArenaGlow.sprite = nextArena.sprite;
			}
			else
			{
				nextArena.gameObject.SetActive(false);
				nextArenaDistantContainer.SetActive(true);
				
				nextArenaDistantImage.sprite = icons.GetByName("arena_" + nextArenaId).image;
			}
		}
		else
		{
			nextArena.gameObject.SetActive(false);
			nextArenaDistantContainer.SetActive(false);
		}

        nextArenaGlowAnimatedElement.gameObject.SetActive(false);
        nextDivGlowAnimatedElement.gameObject.SetActive(false);
        nextPointGlowAnimatedElement.gameObject.SetActive(false);

		runUpdate = true;
	}

	public void Setup_Tutorial(bool reward, int delta, int initPrestige)
	{
		// Uses a fixed 0..100 range on the first slider instead of reading cloud prestige data.
		// The same arena sprite is reused for the glow.
		int startDivision = 0;

		Debug.Log("combined reward - inside setuptutorial");
		botDiv = 0;
		topDiv = 100f;
		divInterval = topDiv - botDiv;
		
		float anchoredPrevious = Mathf.Abs(anchorPrevious.anchoredPosition.x);
		float anchoredNext = Mathf.Abs(anchorNext.anchoredPosition.x);
		float totalSliderSize = mainSlider.GetComponent<RectTransform>().rect.width - anchoredPrevious;
		
		float spareSpace = mainSlider.GetComponent<RectTransform>().rect.width - anchoredPrevious - anchoredNext;
		endPointNormalized = 1.0f - (anchoredNext / totalSliderSize);
		
		activeSlider = firstSlider;
		topVal = topDiv + anchoredNext / spareSpace * divInterval;
		bottomVal = botDiv;
		activeSlider.gameObject.SetActive(true);

		rewardChest.SetActive(reward);
		prestigeDelta = delta;
		startPrestige = initPrestige;
		endPrestige = startPrestige + prestigeDelta;

		startVal = this.calculateSliderPoint(startPrestige);
		endVal = this.calculateSliderPoint(endPrestige);
		activeSlider.value = startVal;

		lastDivLogo.sprite = icons.GetByName("division_" + startDivision).image;
		nextDivLogo.sprite = icons.GetByName("division_" + (startDivision + 1)).image;
		nextDivGlow.sprite = nextDivLogo.sprite;

		// same arena for tutorial
		nextArenaGlow.sprite = nextArena.sprite;

		nextArenaGlowAnimatedElement.gameObject.SetActive(false);
		nextDivGlowAnimatedElement.gameObject.SetActive(false);
		nextPointGlowAnimatedElement.gameObject.SetActive(false);

		fans.text = string.Format("{0:f0}", startPrestige);
		fanChange.text = string.Format("{0:f0}", prestigeDelta);

        // Restarts the delay-then-animate timing in Update.
        animationTimer = 0.0f;
		runUpdate = true;
		
		ShowRewardPopup (true);

		Debug.Log("combined reward - DONE setuptutorial");
	}

	public void Tutorial_DisplayDivisionUp()
	{
		// After a two second delay, shows the "NewDivision" element.
		StartCoroutine(_Tutorial_DisplayDivisionUp());
	}

	private IEnumerator _Tutorial_DisplayDivisionUp()
	{
		yield return new WaitForSeconds(2f);
	    Debug.Log("BEGIN ANIMATION FOR DIVISION UP!!!!!!!!!!!!!!");
		DoozyUI.UIManager.ShowUiElement("NewDivision");
	}

	public void SetData(RewardData data)
	{
		// Only these two chest names change the sprite; any other name leaves the previous one.
		if(data.chestName == "ChestSilver")
		{
			chest.sprite = icons.GetByName("chest_silver").image;
		}
		if(data.chestName == "ChestGold")
		{
			chest.sprite = icons.GetByName("chest_gold").image;
		}
		gold.text = "" + data.earnedGold;

		if (data.isChestFull)
		{
			fullChestOverlay.Show(true);
		}
		else
		{
			fullChestOverlay.Hide(true);
		}
	}
	
	private float calculateSliderPoint(float p)
	{
		// Linear map from prestige to slider position: bottomVal gives 0 and topVal gives 1.
		// Unity's Slider clamps results outside that range.
		return (p - bottomVal) / (topVal - bottomVal);
	}
	
	void Update()
	{
		if(runUpdate)
		{
            animationTimer += Time.deltaTime;
            
			// Nothing moves until the delay has passed.
			if (animationTimer <= this.sliderAnimationDelay)
			{
				return;
			}

            // On the last frame, the timer is clamped so timer becomes exactly 1, the lerps below
            // land on their end values, and a running tick coroutine is stopped.
            if(animationTimer >= this.sliderAnimationDuration + this.sliderAnimationDelay)
            {
				Debug.LogWarning("Exit update");
				this.StopAllCoroutines();
                animationTimer = this.sliderAnimationDuration + this.sliderAnimationDelay;
                runUpdate = false;
            }

            float timer = (animationTimer -this.sliderAnimationDelay) / sliderAnimationDuration;

            // Each lerp starts from the value already moved on earlier frames, and the fraction
            // grows toward 1. This gives an ease-out that ends exactly at the target.
            startPrestige = Mathf.Lerp(startPrestige, endPrestige, timer);
            fans.text = string.Format("{0:f0}", startPrestige);

            prestigeDelta = Mathf.Lerp(prestigeDelta, 0, timer);
            fanChange.text = string.Format("{0:f0}", prestigeDelta);
            // The change label hides once the delta lerp reaches exactly 0, which is guaranteed on
            // the final frame.
            fanChange.gameObject.SetActive(prestigeDelta != 0);

            activeSlider.value = Mathf.Lerp(activeSlider.value, endVal, timer);

            // A tick is requested every frame in this window, and the lock in _BarTickingSound
            // lets only one play at a time. Ticks stop one clip length before the duration ends.
            if(animationTimer > this.sliderAnimationDelay && animationTimer < this.sliderAnimationDuration - MasterAudio.GetVariationLength("SFX_ProgressionBarTick", "SFX_ProgressionBarTick1"))
            {
				StartCoroutine(_BarTickingSound());
            }

            // glowAnimationsStarted is only set here and never cleared, so the effects fire at
            // most once for each popup instance.
            if(activeSlider.value >= endPointNormalized && !glowAnimationsStarted)
            {
                ActivateNextDivisionEffects();
				glowAnimationsStarted = true;
            }
		}
	}

	private IEnumerator _BarTickingSound()
	{
		if(lockTickSound)
			yield break;

		lockTickSound = true;
		// Waits for the clip to end before releasing the lock.
		yield return MasterAudio.PlaySoundAndWaitUntilFinished("SFX_ProgressionBarTick");
		lockTickSound = false;
	}


	private void ActivateNextDivisionEffects ()
	{
		// activate glow on next arena(if on the same arena)...
		if (arenaDistance == 1)
		{
			nextArenaGlowAnimatedElement.gameObject.SetActive(true);
			nextArenaGlowAnimatedElement.Show(false);
		}
		
		// activate glow on the next division logo...
		nextDivGlowAnimatedElement.gameObject.SetActive(true);
		nextDivGlowAnimatedElement.Show(false);
		
		// activate glow on the point container...
		nextPointGlowAnimatedElement.gameObject.SetActive(true);
		nextPointGlowAnimatedElement.Show(false);
		
		// play particles
		divisionUpParticles.Play(true);
	}

	/** IBattleSceneUI functions **/
	public override void Init()
	{
	}

	public override void Open()
	{
		GA.Network.GAPlayer player = GA.Network.PhotonNetwork.Instance.LocalPlayer;
		// setup fills the slider range and icons before the popup becomes visible. Whether the
		// chest shows depends on the local player's reward flag.
		this.setup(player.HasReward);

		this.ShowRewardPopup(true);
		runUpdate = true;

		MasterAudio.PlaySound("SFX_RewardsDrums");
	}

	private void ShowRewardPopup(bool isShow)
	{
		if(isShow)
		{
			DoozyUI.UIManager.ShowUiElement("RewardPopUp");
			for(int i = 0; i < this.animatedUiComponents.Length; i++)
			{
				// Each component is hidden and then shown again, so its show animation replays on
				// every open.
				this.animatedUiComponents[i].Hide(true);
				this.animatedUiComponents[i].Show(false);
			}
		}
		else
		{
			DoozyUI.UIManager.HideUiElement("RewardPopUp");
		}
	}

	public override void OnOpen()
	{
	}

	public void OnContinueButton()
	{
		this.ShowRewardPopup(false);

		// Close all windows and go back to menu
		// Consider it only the reward popup opened
		int divStart = MetaCloud.GetPrestigeRank("free_for_all", (int)Mathf.Floor(initialPrestige));
        Debug.Log("startPrestige = " + initialPrestige + ", StartDiv = " + divStart + ", current rank = " + PlayerCloud.GetPrestigeCurrentRank("free_for_all"));
		if(divStart != PlayerCloud.GetPrestigeCurrentRank("free_for_all"))
		{
            BattleSceneManager.Instance.SetScene(new NewDivisionScene());
		}
		else
		{
			GA.Network.PhotonNetwork.Instance.Disconnect (GA.Network.GameDisconnectedReason.kNone);
			UnityEngine.SceneManagement.SceneManager.LoadScene("MainMenu");
		}
	}

	public override void Close()
	{
		// Hides the reward popup element.
		this.ShowRewardPopup(false);
	}
	
	public override void OnClose()
	{
		
	}
}
