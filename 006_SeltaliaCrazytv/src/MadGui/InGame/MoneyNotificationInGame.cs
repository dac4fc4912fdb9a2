/*
 * Floating money amount shown without a sign, styled by sign.
 */
using Mogre;
using Miyagi.Core;
using Seltalia.Crazytv.Client.Visualization;
using Seltalia.Crazytv.GameSystem.Network;

namespace Seltalia.Crazytv.MadGui.InGame
{
	/// <summary>
	/// Special case Notification for displaying float money
	/// </summary>
	public class MoneyNotificationInGame : TextNotificationInGame
	{
		/// <summary>
		/// Positive amounts use the positive font and icon; zero and negative use the red ones. For
		/// example, -50 shows "50" in red.
		/// </summary>
		public MoneyNotificationInGame(int amount, ILocatable boundPosition) : base(amount > 0 ? amount.ToString() : (-amount).ToString(), amount > 0 ? "moneyPositiveFont" : "moneyNegativeFont", amount > 0 ? "Employee_Money" : "Employee_Money_Red", boundPosition)
		{
		}
	}
}
