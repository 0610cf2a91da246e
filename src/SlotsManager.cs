/*
 * Drives the reel visuals of the slot machine from a 5-slot model. init_all creates one sprite per
 * mark and stores it under a "slot_item" key. show_spin asks the model for new results and
 * re-skins the same sprites through those keys. Both reset each reel grid to its start offset, so
 * sprites are created once and reused on every spin.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class SlotsManager 
{
	private SlotMachineModel m_slot_machine;
	private Hashtable m_slots_table;
	private Transform[] m_slots;
	private UIAtlas m_marks_atlas;

	public SlotsManager(Transform[] slots, UIAtlas marks_atlas)
	{
		// Creates the model with arguments 5 and 32.
		m_slot_machine = new SlotMachineModel(5, 32);
		m_slots_table = new Hashtable();
		m_slots = slots;
		m_marks_atlas = marks_atlas;
	} 
	
	public SlotMachineModel get_slot_machine()
	{
		return m_slot_machine;
	}	
	
	public Hashtable get_slots_table()
	{
		return m_slots_table;
	}		
	
	public void refine()
	{
		// Values are UISprite objects stored by init_slot, so the cast holds for everything in the
		// table.
		foreach(DictionaryEntry pair in m_slots_table)
		{
			UISprite sprite = (UISprite)pair.Value;		
			sprite.MakePixelPerfect();
		}
	}
	

	public void init_all()
	{
		List<int> items = null;
		for(int i = 0; i < m_slots.Length; i++)
		{
			items = m_slot_machine.get_slot(i);
			init_slot(i, items);	
		}
	}
	
	public void init_slot(int slot_number, List<int> items)
	{
		GameObject slot = m_slots[slot_number].gameObject;
		int item_number = 0;
		foreach(int mark_id in items)
		{
			string mark_name = Utils.get_mark_name_by_id(mark_id);
			// Keys take the form slot_item, for example "2_0" for the first mark of the third
			// reel; shuffle_and_move_to_start looks sprites up by the same scheme.
			string mark_key =  slot_number + "_" + item_number ++;
			UISprite sprite = NGUITools.AddSprite(slot, m_marks_atlas, mark_name);
			sprite.name = mark_key;
			sprite.depth = 100;
			sprite.MakePixelPerfect();
			// Hashtable.Add throws on a duplicate key, so each slot may be initialised only once.
			m_slots_table.Add(mark_key, sprite);
		}
		set_slot_position_to_start(slot);
	}	

	public void show_spin(int playing_lines)
	{	
		// New results are generated for the given line count before any reel is redrawn.
		m_slot_machine.generate_all_slots(1f/4f, playing_lines, false);

		for(int i = 0; i < m_slots.Length; i ++)
		{
			shuffle_and_move_to_start(i, m_slot_machine.get_slot(i));
		}

		float time_spin = 2.5f;
		// Each reel gets a duration 0.2 s longer than the previous one: 2.5, 2.7, 2.9 and so on.
		foreach(Transform slot in m_slots)
		{
			do_spin(slot.gameObject, time_spin); 
			time_spin += 0.2f;	
		}


	}
		
	private void do_spin(GameObject slot, float time_spin)
	{

	}
	
	private void on_stop()
	{
		// Depends on a scene object named "slots" that handles on_all_slots_stop.
		GameObject.Find("slots").SendMessage("on_all_slots_stop");
	}
	
	public void shuffle_and_move_to_start(int slot_number, List<int> items)
	{
		GameObject slot = m_slots[slot_number].gameObject;
		
		int item_number = 0;
		foreach(int mark_id in items)
		{
			string mark_name = Utils.get_mark_name_by_id(mark_id);
			string mark_key = slot_number + "_" + item_number ++;
			// Expects the key created by init_slot; a result with more items than at init would
			// give a null sprite here.
			UISprite sprite = (UISprite)m_slots_table[mark_key];
			sprite.spriteName = mark_name;
			sprite.MakePixelPerfect();
		}
		
		set_slot_position_to_start(slot);
	}

	
	private void set_slot_position_to_start(GameObject slot)
	{
		UIGrid grid = slot.GetComponent<UIGrid>();
		float x = grid.transform.localPosition.x;
		float y = grid.transform.parent.localPosition.y;
		// The offset grows 200 units for each item past two, minus 20: if the model reports 5
		// items, dy = 200*3-20 = 580.
		float dy = 200 * (m_slot_machine.get_max_items_in_slot() - 2) - 20;
		grid.transform.localPosition = new Vector3(x, y + dy, 0);
		grid.Reposition();	
	}
}
