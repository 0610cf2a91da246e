/*
 * Runs a quick payout check on start: 100 base spins at level 1 on 20 lines, playing each granted
 * free-spin round with the free flag. It logs total win, the stake product, and counts of winning
 * spins, free-spin triggers and bonus games; the log appears only in debug mode.
 */
using UnityEngine;

[System.Reflection.Obfuscation(Exclude = true)]
public class TestSlotMachine : MonoBehaviour {
	void Start () {

		SlotMachineModel model = new SlotMachineModel(5, 32);
		if(World.debug) Debug.LogWarning("start");	
		
		float total_win = 0f;
		int level = 1;
		int playing_lines = 20;		
		int count = 100;
		
		int count_free_spins = 0;
		int count_bonus = 0;
		int win_count = 0;
		
		for(int i=0;i<count;i++)
		{ 
		
            // The first argument here is the level, while SlotsManager passes 1f/4f in this
            // position.
            model.generate_all_slots(level, playing_lines, false);
			
			float score = model.get_score(level, false);
			total_win += score;
			if(score>0)
				win_count++;
			
            if(model.chek_free_spins()>0)
			{
				// Read before the free spins run, because later generate calls replace the model's
				// result.
				int free_count = model.chek_free_spins();
				count_free_spins++;
				if(model.is_bonus_game())
				 	count_bonus++;
					
				for(int j=0;j<free_count;j++)
				{
					 model.generate_all_slots(level, playing_lines, false);
					 total_win +=  model.get_score(level, true);					 
				}
			}
			
			if(model.is_bonus_game())
				count_bonus++;
		}
		
		// The "from" figure is level × lines × spins, here 1 × 20 × 100 = 2000, to set against
		// total_win.
		if(World.debug) Debug.LogWarning("total win = " + total_win + "/ from  = " + (level*playing_lines*count) + " free spins count = " + count_free_spins+" bonus_count = "+count_bonus + " win_count = " + win_count);		
	}
}
