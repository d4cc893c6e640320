using UnityEngine;
using Object = UnityEngine.Object;

/// <summary>
/// Data for a drawer that shows a field only while the sibling property propertyName meets
/// condition against value. Without a name the field always shows; a name alone means "while that
/// bool is true".
/// </summary>
public class ShowWhenAttribute : PropertyAttribute {

	public readonly string propertyName;
	public readonly Condition condition;
	public readonly object value;

	public ShowWhenAttribute() {
	}

	public ShowWhenAttribute(string propertyName) : this(propertyName, Condition.Equal, true) {
	}

	public ShowWhenAttribute(string propertyName, Condition condition, bool value) : this(propertyName, condition, (object)value) {
	}

	public ShowWhenAttribute(string propertyName, Condition condition, float value) : this(propertyName, condition, (object)value) {
	}

	public ShowWhenAttribute(string propertyName, Condition condition, int value) : this(propertyName, condition, (object)value) {
	}

	public ShowWhenAttribute(string propertyName, Condition condition, Object value) : this(propertyName, condition, (object)value) {
	}

	public ShowWhenAttribute(string propertyName, Condition condition, string value) : this(propertyName, condition, (object)value) {
	}

	private ShowWhenAttribute(string propertyName, Condition condition, object value) {
		this.propertyName = propertyName;
		this.condition = condition;
		this.value = value;
	}
}
