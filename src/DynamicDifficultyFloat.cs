using UnityEngine;
using System.Linq;

[System.Serializable]
public class DynamicDifficultyFloat {
	[SerializeField] private string	m_display_name = string.Empty;
	[SerializeField] private float	m_value_easy;
	[SerializeField] private float	m_value_hard;
	[SerializeField] private int 	m_assist_points;

	private MonoBehaviour	m_owner;
	private float m_value;
	
	public DynamicDifficultyFloat(string name, int assist_points, float value_easy, float value_hard){
		this.m_display_name = name;
		this.m_assist_points = assist_points;
		this.m_value_easy = value_easy;
		this.m_value_hard = value_hard;
	}
	
	/// <summary>
	/// The display name and owner are not copied; the copy starts unregistered.
	/// </summary>
	public DynamicDifficultyFloat(DynamicDifficultyFloat other) {
		this.m_assist_points = other.AssistPoints;
		this.m_value_easy = other.m_value_easy;
		this.m_value_hard = other.m_value_hard;
	}
	
	public int AssistPoints {
		get{return this.m_assist_points;}
	}
	
	public bool IsOptimal {
		get{return m_assist_points == 0 || m_value_easy == m_value_hard || m_value == m_value_easy;}
	}
	
	public bool IsRegistered {
		get{return this.m_owner != null;}
	}
	
	public float Value {
		// Unregistered values read as 0 and ignore writes, so the owner must call register before
		// use.
		get{return this.IsRegistered ? this.m_value : 0;}
		set{if(!this.IsRegistered) {return;} this.m_value = value;}
	}
	
	public override string ToString ()
	{
		return string.Format ("[DDF: Name={0}, Owner={1}, AssistPoints={2}, Value={3}, Easy={4}, Hard={5}, IsOptimal={6}]",
		                      m_display_name, this.m_owner != null ? this.m_owner.ToString () : "null", m_assist_points, m_value, m_value_easy, m_value_hard, this.IsOptimal);
	}
	
	public void register(MonoBehaviour owner) {
		// reset in case it is currently live
		if(!this.reset(owner)) {return;}
		
		this.m_owner = owner;

		// if there is no range in the value then no point in scaling it
		if(this.m_value_easy == this.m_value_hard) {
			this.m_value = this.m_value_hard; return;
		}
		
		// set the value at random between the easy and hard values
		float bias = DynamicDifficultyManager.Instance.DynamicExponentialBias;
		float reserved = DynamicDifficultyManager.Instance.ValueReserved;
	
		// The value lies between hard and easy; reserved holds back part of the range for improve,
		// and bias skews the random draw. Example: hard 2, easy 6, reserved 0.25, random^bias 0.5
		// gives 2 + 4*0.75*0.5 = 3.5.
		this.m_value = m_value_hard + (m_value_easy - m_value_hard) * (1 - reserved) * Mathf.Pow(UnityEngine.Random.value, bias);
	}
	
	public bool reset(MonoBehaviour owner) {
		// if the value is already owned by someone else then return false
		if(this.m_owner != null && this.m_owner != owner) {
			return false;
		}

		this.m_owner = null;
		this.m_value = this.m_value_hard;
		
		return true;
	}
	
	/// <summary>
	/// Returns the assist points spent, or int.MaxValue when nothing can be improved.
	/// </summary>
	public int improve(int max_ap_spend){
		// if the value is not owned by anyone then nothing can be improved
		if(this.m_owner == null) {
			return int.MaxValue;
		}
		
		// if there are no assist points to use then just return we can't do anything.
		if(this.m_assist_points == 0) {
			return int.MaxValue;
		}
		
		// if there is no range in the value then no point in scaling it
		if(this.m_value_easy == this.m_value_hard) {
			return int.MaxValue;
		}
		
		// get a random value that is the remaining difference between the current and target value (easy)
		float diff = UnityEngine.Random.value * (this.m_value_easy - this.m_value);
		
		// calculate the number of assist points that this difference represents of the total possible difference
		int ap = Mathf.CeilToInt(m_assist_points * (diff / (this.m_value_easy - this.m_value_hard)));
		
		// limit the amount we can spend to the maximum we have and re-calculate the diff based on how much AP we can spend
		if(ap > max_ap_spend) {
			ap = max_ap_spend;
			diff = ((float)ap / this.m_assist_points) * (this.m_value_easy - this.m_value_hard);
		}
		
		// apply the difference	
		this.m_value += diff;
		
		// clamp the amount made to the range of possible values
		this.m_value = Mathf.Clamp(this.m_value, Mathf.Min(this.m_value_easy, this.m_value_hard), Mathf.Max(this.m_value_easy, this.m_value_hard));

		return ap;
	}
}
