/// <summary>
/// Lets an instance act as a condition: true when not null.
/// </summary>
public class NullCheckable {

	public static implicit operator bool(NullCheckable o){
		return !(o == null);
	}
}
