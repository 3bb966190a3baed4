/// <summary>
/// Holds one achievement's id, text, target total, reward and current progress. Progress set by the
/// constructor, the Progress setter or addProgress is capped at total by checkProgress, so a
/// finished achievement reports progress equal to total; e.g. total 10, progress 8, addProgress(5)
/// leaves 10.
/// </summary>
public class Achievement
{
	private int id;
	private string describe;
	private int total;
	private int progress;
	private int reward;
	
	public Achievement(int id, string describe, int total, int progress, int reward){
		this.id = id;
		this.describe = describe;
		this.total = total;
		this.progress = progress;
		this.reward = reward;
		
		checkProgress();
	}
	
	/**
	 *accessory
	*/
	public int Id{
		get{
			return id;
		}
	}
	
	public string Describe{
		get{
			return describe;
		}
	}
	
	public int Total{
		get{
			return total;
		}
	}
	
	public int Progress{
		get{
			return progress;
		}
		set{
			progress = value;
			checkProgress();
		}
	}
	
	public bool IsCompelete{
		get{
			return progress >= total;
		}
	}
	
	public int Reward{
		get{
			return reward;
		}
	}
	
	public void addProgress(int pro){
		progress += pro;
		
		checkProgress();
	}
	
	//check if the progress more than total
	private void checkProgress(){
		if (progress > total)
			progress = total;
	}
}
