/*
 * Declares a further set of EventBus channels, one public field each. Most carry models, though
 * OnRalratecReadyForHideSeek carries a RalratecActor and two carry nothing.
 */
using Selrivia.Events;

public class HZTimedEventBus : EventBus
{
	public Channel<PlantModel> OnPlantGrowFruitTimer;

	public Channel OnGooPuddleSpawnTimer;

	public Channel<RalratecModel, FruitModel> OnRalratecBuildDecorationTimer;
    
	public Channel<RalratecModel, FruitModel> OnRalratecSpitsOutFruit;

	public Channel<RalratecModel> OnRalratecHitpointsDecrease;

	public Channel OnFoilageDied;

	public Channel<BigBadModel> OnFinishSpawningBigBad;
		
	public Channel<BigBadModel> OnBigBadNextAttackCooldownFinished;
		
	public Channel<RalratecActor> OnRalratecReadyForHideSeek;
}
