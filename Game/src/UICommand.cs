using UnityEngine;

/// <summary>
/// What a button does when it is clicked (NGUI's OnClick message), set in the scene or by code:
/// SendMassage sends Message with ParamString to the Target object. A disabled command does
/// nothing, so one button may carry two commands of which only the enabled one runs.
/// </summary>
public class UICommand : MonoBehaviour {

	public enum CommandType
	{
		SendMassage
	}

	[SerializeField] private CommandType m_type;
	[SerializeField] private string m_message;
	[SerializeField] private string m_paramString;
	[SerializeField] private GameObject m_target;

	public CommandType Type
	{
		get { return m_type; }
		set { m_type = value; }
	}

	public string Message
	{
		get { return m_message; }
		set { m_message = value; }
	}

	public string ParamString
	{
		get { return m_paramString; }
		set { m_paramString = value; }
	}

	public GameObject Target
	{
		get { return m_target; }
		set { m_target = value; }
	}

	void OnClick()
	{
		if (!enabled)
		{
			return;
		}

		switch (m_type)
		{
		case CommandType.SendMassage:
			if (m_target != null)
			{
				m_target.SendMessage(m_message, m_paramString);
			}
			break;
		}
	}
}
