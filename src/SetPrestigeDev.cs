/*
 * A developer panel that sends a chosen prestige value to GameSparks as the setPrestige_dev log
 * event; the object is shown only when DevConfig allows setting prestige for tests.
 */
using UnityEngine;
using UnityEngine.UI;
public class SetPrestigeDev : MonoBehaviour
{
	public GameObject popUp;
	public Button closePopUpButton;
	public Text setPrestige;
	public Button setPrestigeButton;

	void Start ()
	{
		// this button is dev only.
		this.gameObject.SetActive(GA.DevConfig.Instance.CanSetPrestigeForTest); 
		popUp.SetActive(false);
	}

	public void onClickPrestige()
	{
		popUp.SetActive(true);
	}

	public void setPrestigeClick(){
		// Convert.ToInt32 throws on non-numeric text; an error response is posted as
		// GAMESPARKS_ERROR and leaves the popup open.
		int prestigeValue = System.Convert.ToInt32 (setPrestige.text);
		new GameSparks.Api.Requests.LogEventRequest()
			.SetEventKey("setPrestige_dev")
			.SetEventAttribute("prestige", prestigeValue)
			.Send((response) => {
				if (response.HasErrors)
				{
					Notification.Post("GAMESPARKS_ERROR", response);
					return;
				}
				Debug.Log(response.JSONString);
				if(response.HasErrors == false){
					popUp.SetActive(false);
				}
			});
	}

	public void cancelClick(){
		popUp.SetActive(false);
	}

}
