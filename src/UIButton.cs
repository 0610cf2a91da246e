/*
 * Extends UIButtonColor so that a button counts as enabled only while it has an enabled collider.
 * Hover and press effects reach the base only when the button is enabled. Setting isEnabled
 * switches the collider and fades the tint between defaultColor and disabledColor.
 */
using System.Reflection;
using UnityEngine;

/// <summary>
/// Simple button class meant to simplify the use of colored buttons.
/// http://www.tasharen.com/forum/index.php?topic=520.0
/// </summary>

[AddComponentMenu("NGUI/Interaction/Button")]
public class UIButton : UIButtonColor
{
	

	public Color disabledColor = Color.grey;

	
	
	protected override void OnEnable ()
	
	
	
	{
		
		if ( isEnabled )
			
		{
			
			base.OnEnable ();
			
		}
					
		else
			
		{
			
			// A disabled button skips the base setup and snaps straight to disabledColor.
			UpdateColor ( false, true );
			
		}
		
	}

	[Obfuscation(Exclude = true)]
	protected override void OnHover ( bool isOver )
	
	
	
	{
		
		if ( isEnabled )
			
		{
			
			base.OnHover ( isOver );
			
		}
		
	}

	[Obfuscation(Exclude = true)]
	protected override void OnPress ( bool isPressed )
	
	
	
	{
		
		if ( isEnabled )
			
		{
			
			base.OnPress ( isPressed );
			
		}
		
	}
	
	public bool isEnabled
	
	
	
	{
		
		get
			
		{
			
			Collider col = collider;
			
			return col && col.enabled;
			
		}
		
		set
			
		{
			
			Collider col = collider;
			
			
			
			if ( ! col )
				
			{
				
				return;
				
			}
			
			
			
			if ( col.enabled != value )
				
			{
				
				col.enabled = value;
				
				UpdateColor ( value, false ) ;
				
			}
			
		}
		
	}

	public void UpdateColor ( bool shouldBeEnabled, bool immediate )
		
	
	
	{
		
		if ( tweenTarget )
			
		{
			
			if ( ! mInitDone )
				
			{
				
				Init ();
				
			}
			
			
			
			Color c = shouldBeEnabled ? defaultColor : disabledColor;
			
			
			
			TweenColor an = TweenColor.Begin(tweenTarget, 0.15f, c);
			
			// Immediate mode sets the final color and stops the 0.15 s tween, so no fade is seen.
			if(immediate)
			{
				an.color = c;
				an.enabled = false;
			}
			
		}
		
	}
	
}
