/*
 * Shows the party's money and stock text, refreshing both labels every frame from the Party
 * fetched in Awake. ShowMeTheMoney toggles the whole display, and Update does not run while it is
 * inactive.
 */
using UnityEngine;
using TMPro;
using Core;

namespace Global.UI{
	public class MoneyDisplayUI : MonoBehaviour{
        [SerializeField] private TextMeshProUGUI moneyValue;
		[SerializeField] private TextMeshProUGUI stockValue;
		private Party party;

		void Awake(){
			party = CommonObjects.GetParty();
		}

		public void ShowMeTheMoney(bool show){
			gameObject.SetActive(show);
		}

		void Update(){
			moneyValue.SetText(party.GetMoneyText());
			stockValue.SetText(party.GetStockText());
		}
	}
}
