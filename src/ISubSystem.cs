using UniRx;

namespace Brinonor.OilHunt2
{
	/// <summary>
	/// A part of the app that starts asynchronously and is set up by AppManager once it has.
	/// </summary>
	public interface ISubSystem
	{
		IObservable<Unit> Initialize();

		void Setup(AppManager app);
	}
}
