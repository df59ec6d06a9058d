/*
 * Shows a two-button dialog asking the player to rate the game or upgrade, in the language set in
 * GlobalVars. Awake picks a button scale from the screen aspect ratio and swaps in the localized
 * strings. Start applies the scale, a font size based on screen width, and Sili's button art.
 * SetText and SetTextFull choose the message and link. A click on OK opens that link, and either
 * button writes a value to the PlayerPrefs key "RateIt", tells the camera to ShowHide, and removes
 * the dialog.
 */
using UnityEngine;

public class RateIt : MonoBehaviour {
	
	public GUITexture ok;
	public GUITexture cancel;
	public GUIText rate;
	public Texture sok;
	public Texture scancel;
	
	AudioClip click;
	
	string txt = "Looks you are enjoying the game.\nPlease take a minute and rate it on the Google play.\nThanks!";
	string txt2 = "You have completed lite version levels.\nIf you enjoy the game you can unlock all levels,\n remove ads and get extra 2,000 coins.";
	string txtes = "Parece que estás disfrutando el juego.\nPor favor, tómate un minuto de tiempo y valóralo en Google play.\nGracias!";
	string txt2es = "Ha completado los niveles de la versión Lite.\nSi te gusta el juego puedes desbloquear todos los niveles,\n eliminar los anuncios y obtener 2,000 monedas adicionales.";
	string txtcn = "看来你挺喜欢这个游戏。请帮忙评分吧！谢谢";
	string txt2cn = "您已经完成了精简版的版本级别。\n如果你喜欢的游戏就可以解锁所有的水平，\n删除广告，并获得额外的2,000硬币。";
	string txtru = "Похоже, что вы наслаждаетесь игрой.\nПожалуйста, уделите минуту и оцeнитe. Спасибо!";
	string txt2ru = "Вы завершили уровни Lite версии.\nЕсли вам нравится игра вы можете разблокировать все уровни,\n удалить рекламу и получить дополнительных 2000 монет.";
	string txtpr = "Parece que você está gostando do jogo.\nPor favor, tome um minuto de tempo ea taxa-lo na Google play.\nObrigado!";
	string txt2pr = "Você completou níveis de versão lite.\nSe você gostar do jogo você pode desbloquear todos os níveis,\nremover os anúncios e obter extras 2.000 moedas.";
	string txtit = "Sembra si sta godendo il gioco.\n Si prega di prendere un minuto e lo votano. Grazie!";
	string txt2it = "Avete completato livelli di versione lite.\nSe ti piace il gioco è possibile sbloccare tutti i livelli,\n rimuovere gli annunci e ottenere ulteriori 2.000 monete.";
	string txtfull = "Congratulations! You have saved both planets.\n Now you can try with different character.\n If you have not rated this game yet,\n please take a minute and do so.";
	string txtfulles = "Felicidades! Ha salvado ambos planetas.\nAhora puede intentar con otro personaje.\nSi aun no ha valorado este juego,\npor favor tomese un minuto y hagalo.";
	string txtfullcn = "恭喜您！您已经拯救了这两颗星球！\n现在可以试试其他的角色。如果您还未给我们游戏评分，\n请花一分钟的时间帮忙评分吧！";
	string txtfullru = "Поздравляем! Вы спасли обе планет.\nТеперь вы можете попробовать с другим персонажом.\nЕсли Вы еще не оценили эту игру, пожалуйста,\n найдите минутку и сделайте.";
	string txtfullpr = "Parabéns! Você salvou os dois planetas.\nAgora você pode tentar com caráter diferente.\nSe você não avaliaram este jogo ainda,\n por favor, tome um minuto e fazê-lo.";
	string txtfullit = "Congratulazioni! Hai salvato entrambi i pianeti.\nOra si può provare con carattere diverso.\nSe non ha ancora valutato questo gioco,\nsi prega di prendere un minuto e farlo.";
	
	/// <summary>
	/// furl is chosen only by SetText(false). lurl is the default and is also used by the other two
	/// setters.
	/// </summary>
	string furl = "market://details?id=com.sili.bili";
	string lurl = "market://details?id=com.sili.bili.lite";
	
	string url;
	
	/// <summary>
	/// Button scale factor, left at 1 unless Awake detects a wide aspect.
	/// </summary>
	float f = 1;
	
	GameObject _camera;
	
	void Awake()
	{
		_camera = Camera.main.gameObject;
		
		float width = Screen.width;
		float height = Screen.height;
		// Truncates ten times the aspect ratio. For example, 1920x1080 gives 17.7, which becomes
		// 17 and sets f to 1.2. 1024x768 gives 13 and keeps f at 1.
		int r = (int)(width/height * 10);
		
		if(r == 16)
			f = 1.1f;
		else if(r == 17)
			f = 1.2f;
		
		url = lurl;
		
		// SetText and SetTextFull read these fields, so they show the language picked here.
		// Unlisted languages keep the English text.
		if(GlobalVars.lang == "es")
		{
			txt = txtes;
			txt2 = txt2es;
			txtfull = txtfulles;
		}
		else if(GlobalVars.lang == "cn")
		{
			txt = txtcn;
			txt2 = txt2cn;
			txtfull = txtfullcn;
		}
		else if(GlobalVars.lang == "ru")
		{
			txt = txtru;
			txt2 = txt2ru;
			txtfull = txtfullru;
		}
		else if(GlobalVars.lang == "pr")
		{
			txt = txtpr;
			txt2 = txt2pr;
			txtfull = txtfullpr;
		}
		else if(GlobalVars.lang == "it")
		{
			txt = txtit;
			txt2 = txt2it;
			txtfull = txtfullit;
		}
	}
	
	// Use this for initialization
	void Start () 
	{
		// Scales each button from its current size by the aspect factor.
		ok.transform.localScale *= f;
		cancel.transform.localScale *= f;
		
		click = Resources.Load("Sounds/click") as AudioClip;
		
		// Widths from 1281 to 1500 match no branch and keep the GUIText's existing font size. For
		// example, a width of 1366 stays unchanged.
		if(Screen.width <=480)
			rate.fontSize = 11;
		else if(Screen.width <= 800)
			rate.fontSize = 18;
		else if(Screen.width <= 854)
			rate.fontSize = 20;
		else if(Screen.width <= 960)
			rate.fontSize = 22;
		else if(Screen.width <= 1024)
			rate.fontSize = 24;
		else if(Screen.width <= 1280)
			rate.fontSize = 30;
		else if(Screen.width > 1500)
			rate.fontSize = 60;
		
		if(GlobalVars.playerName == "Sili")
		{
			ok.texture = sok;
			cancel.texture = scancel;
		}
	}
	
	void Update()
	{
		if(Input.GetMouseButtonDown(0))
	    {
			// OK takes priority when both buttons' rectangles contain the click.
			if(ok.HitTest(Input.mousePosition))
			{
				_camera.audio.PlayOneShot(click);
				_camera.SendMessage("ShowHide",true);
				Application.OpenURL(url);
				
				// OK stores -1 and cancel stores 0 under the "RateIt" key.
				PlayerPrefs.SetInt("RateIt", -1);
				
				// Destroying the dialog object ends its input handling, so each dialog yields one
				// choice.
				GameObject.Destroy(this.gameObject);
			}
			else if(cancel.HitTest(Input.mousePosition))
			{
				_camera.audio.PlayOneShot(click);
				_camera.SendMessage("ShowHide",true);
				
				PlayerPrefs.SetInt("RateIt", 0);
				
				GameObject.Destroy(this.gameObject);
			}
		}
	}
	
	/// <summary>
	/// true shows the rating request with the lite link. false shows the upgrade message with the
	/// full link.
	/// </summary>
	void SetText(bool flag)
	{
		if(flag)
		{
			rate.text = txt;
			url = lurl;
		}
		else
		{
			rate.text = txt2;
			url = furl;
		}
	}
	
	/// <summary>
	/// Shows the completion message and points OK at the lite link.
	/// </summary>
	void SetTextFull()
	{
		rate.text = txtfull;
		url = lurl;
	}
}
