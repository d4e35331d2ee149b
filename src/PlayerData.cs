using UniRx;

namespace Brinonor.OilHunt2
{
	public class PlayerData
	{
		public ReactiveProperty<bool> sounds = new ReactiveProperty<bool>(true);

		public ReactiveProperty<bool> notifications = new ReactiveProperty<bool>(true);

		public ReactiveProperty<int> levelsWon = new ReactiveProperty<int>(0);
	}
}
