/*
 * Holds one friend's or player's profile data (name, score, ID, gender, city, country, age, email
 * and photo texture) behind paired getters and setters that store values without any checks.
 * Fields never set keep their defaults: "-" for most text, "-1" for score, -1 for age, an empty
 * name, and null for ID and photo. ScoreController writes the current player's score here and
 * finds this object in Global.arrFacebookFriends with IndexOf, which compares references because
 * Equals is not overridden.
 */
using UnityEngine;
using Prime31;

public class FacebookFriend 
{
	//Name,Score,ID?,Gender,Current Location,City, Country
	private string				strName = string.Empty;
	/// <summary>
	/// The score is stored as text, with "-1" meaning no score has been set; ScoreController sets
	/// it from an int's ToString.
	/// </summary>
	private string 				strScore = "-1";
	private string 				strID;
	private string 				strGender = "-";
	private string 				strCity = "-";
	private string 				strCountry = "-";
	private Texture2D			t2DPhoto;
    private int iAge = -1;
    private string strEmail = "-";

	
	public FacebookFriend ()
	{
		
	}

	public void SetName(string pName)
	{
		this.strName = pName;
	}
	
	public string GetName()
	{
		return this.strName;	
	}
	
	
	
	public void SetScore(string pScore)
	{
		this.strScore = pScore;
	}
	
	public string GetScore()
	{
		return this.strScore;	
	}
	
	
	public void SetID(string pID)
	{
		this.strID = pID;
	}
	
	public string GetID()
	{
		return this.strID;	
	}
	
	
	public string GetGender()
	{
		return this.strGender;
	}
	
	public void SetGender(string pGender)
	{
		this.strGender = pGender;
	}
	
	
	public string GetCity()
	{
		return this.strCity;	
	}
	
	public void SetCity(string pCity)
	{
		this.strCity = pCity;
	}

	
	public string GetCountry()
	{
		return this.strCountry;
	}
	
	public void SetCountry(string pCountry)
	{
		this.strCountry = pCountry;
	}
    
    public int GetAge()
    {
        return this.iAge;
    }

    public void SetAge(int pAge)
    {
        this.iAge = pAge;
    }

    public string GetEmail()
    {
        return this.strEmail;
    }

    public void SetEmail(string pEmail)
    {
        this.strEmail = pEmail;
    }

	public Texture2D GetTexture()
	{
		return this.t2DPhoto;
	}
	
	public void SetTexture(Texture2D pTexture)
	{
		this.t2DPhoto = pTexture;
	}
}
