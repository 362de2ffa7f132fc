/*
 * Lays nine rails out as a 3x3 grid numbered row-major, with ids 0 to 2 in the top row at y =
 * maxVerticalDelta + verticalOfset and columns at x = -maxHorizontalDelta, 0 and
 * +maxHorizontalDelta. It converts between rail ids and positions, lists neighbours, and
 * translates moves into the strings "top", "bottom", "left" and "right". All of this is exposed
 * through a static Instance set in Awake. Only x and y take part, and z is always left as given.
 */
using UnityEngine;

public class RailsManager : MonoBehaviour {

    public static RailsManager Instance;

    public float maxHorizontalDelta = 12f;
    public float maxVerticalDelta = 12f;
    public float verticalOfset = 8f;

    /// <summary>
    /// These rows are used only by getRowPosition to find which row an id belongs to.
    /// </summary>
    private int[] row1 = new int[] { 0, 1, 2 };
    private int[] row2 = new int[] { 3, 4, 5 };
    private int[] row3 = new int[] { 6, 7, 8 };

    private static System.Collections.Generic.Dictionary<string, int> hl;
    private static System.Collections.Generic.Dictionary<string, int> hm;

    void Awake()
    {
        Instance = this;
    }
	
	// Update is called once per frame
	void Update () {
	
	}
    
	/// <summary>
	/// Offsets inputPosition to the rail's grid point. With the defaults, id 5 adds (12, 8, 0).
	/// Unknown ids return the input unchanged.
	/// </summary>
	public Vector3 getCargoPosition(Vector3 inputPosition, int lineId)
	{
        switch(lineId)
		{
			case 0:
				return inputPosition + new Vector3(-maxHorizontalDelta, maxVerticalDelta + verticalOfset, 0);
			case 1:
				return inputPosition + new Vector3(0, maxVerticalDelta + verticalOfset, 0);
			case 2:
				return inputPosition + new Vector3(maxHorizontalDelta, maxVerticalDelta + verticalOfset, 0);
			
			case 3:
				return inputPosition + new Vector3(-maxHorizontalDelta, 0 + verticalOfset, 0);
			case 4:
				return inputPosition + new Vector3(0, 0 + verticalOfset, 0);
			case 5:
				return inputPosition + new Vector3(maxHorizontalDelta, 0 + verticalOfset, 0);
			
			
			case 6:
				return inputPosition + new Vector3(-maxHorizontalDelta, -maxVerticalDelta + verticalOfset, 0);
			case 7:
				return inputPosition + new Vector3(0, -maxVerticalDelta + verticalOfset, 0);
			case 8:
				return inputPosition + new Vector3(maxHorizontalDelta, -maxVerticalDelta + verticalOfset, 0);
		}
        return inputPosition;
	}
    
    /// <summary>
    /// Rounds x and y to one decimal before comparing, so a point at (11.96, 8.04) reads as (12.0,
    /// 8.0) and gives rail 5. z is ignored, and any point off the grid gives -1.
    /// </summary>
    public int getRailsId(Vector3 inputPos)
    {
        float y1 = maxVerticalDelta + verticalOfset;
        float y2 = 0 + verticalOfset;
        float y3 = -maxVerticalDelta + verticalOfset;
        
        float inputX = (float)System.Math.Round(inputPos.x, 1);
        float inputY = (float)System.Math.Round(inputPos.y, 1);
        if((Mathf.Approximately( inputX, -maxHorizontalDelta)) && (Mathf.Approximately( inputY, y1)) ) return 0;
        if((Mathf.Approximately( inputX, 0)) && (Mathf.Approximately( inputY, y1)) ) return 1;
        if((Mathf.Approximately( inputX, maxHorizontalDelta)) && (Mathf.Approximately( inputY, y1)) ) return 2;

        if((Mathf.Approximately( inputX, -maxHorizontalDelta)) && (Mathf.Approximately(inputY, y2) )) return 3;
        if((Mathf.Approximately( inputX, 0)) && (Mathf.Approximately(inputY, y2) )) return 4;
        if((Mathf.Approximately( inputX, maxHorizontalDelta)) && (Mathf.Approximately(inputY, y2) ) ) return 5;

        if((Mathf.Approximately( inputX, -maxHorizontalDelta)) && (Mathf.Approximately( inputY, y3)) ) return 6;
        if((Mathf.Approximately( inputX, 0 ) )  && (Mathf.Approximately(inputY, y3)) ) return 7;
        if((Mathf.Approximately( inputX, maxHorizontalDelta)) && (Mathf.Approximately(inputY, y3) ) ) return 8;
        
        return -1;
    }
    
    /// <summary>
    /// The same grid as getCargoPosition, except the middle row sits 0.2 higher.
    /// </summary>
    public Vector3 getCoinsPosition(Vector3 inputPosition, int lineId)
	{
        switch(lineId)
		{
			case 0:
				return inputPosition + new Vector3(-maxHorizontalDelta, maxVerticalDelta + verticalOfset, 0);
			case 1:
				return inputPosition + new Vector3(0, maxVerticalDelta + verticalOfset, 0);
			case 2:
				return inputPosition + new Vector3(maxHorizontalDelta, maxVerticalDelta + verticalOfset, 0);
			
			case 3:
				return inputPosition + new Vector3(-maxHorizontalDelta, 0.2f + verticalOfset, 0);
			case 4:
				return inputPosition + new Vector3(0, 0.2f + verticalOfset, 0);
			case 5:
				return inputPosition + new Vector3(maxHorizontalDelta, 0.2f + verticalOfset, 0);
			
			
			case 6:
				return inputPosition + new Vector3(-maxHorizontalDelta, -maxVerticalDelta + verticalOfset, 0);
			case 7:
				return inputPosition + new Vector3(0, -maxVerticalDelta + verticalOfset, 0);
			case 8:
				return inputPosition + new Vector3(maxHorizontalDelta, -maxVerticalDelta + verticalOfset, 0);
		}
        return inputPosition;
	}
    
    /// <summary>
    /// Returns a new array each call. Ids 0 to 5 have listed neighbours, with 5 also listing 8. Any
    /// other id, including 6, 7 and 8, gives an empty array.
    /// </summary>
    public int[] getAdjoiningLines (int lineId)
    {
        switch(lineId)
		{
			case 0:
				return new int[] {1, 3};
			case 1:
				return new int[] {0, 2, 4};
			case 2:
				return new int[] {1, 5};
			case 3:
				return new int[] {0, 4};
			case 4:
				return new int[] {1, 3 , 5};
			case 5:
				return new int[] {2, 4 , 8};
		}
        
        return new int[0];
    }
    
    public string getRandomDirection()
    {
        // The integer overload excludes the upper bound, so side is 0 to 3.
        int side = Random.Range(0,4);
        switch(side)
		{
			case 0:
				return "top";
			case 1:
				return "bottom";
			case 2:
				return "right";
			case 3:
				return "left";
		}
        return "top";
    }
    
    
    /// <summary>
    /// Looks only at the id difference: a gap of 1 is left or right, and any other gap is top or
    /// bottom. Example: 4 to 1 is "top", and 4 to 5 is "right".
    /// </summary>
    public string getAdjoiningDirection(int curentPoint, int targetPoint)
    {
        
        if(curentPoint > targetPoint)
        {
            int deltaPoint = curentPoint - targetPoint;
            if(deltaPoint == 1) return "left";
            return "top";
        }
        else
        {
            int deltaPoint = targetPoint - curentPoint;
            if(deltaPoint == 1) return "right";
            return "bottom";
        }
    }
    
    /// <summary>
    /// Steps three ids for vertical moves and one for horizontal moves. The input id comes back
    /// unchanged when the step leaves 0 to 8, crosses a row edge, or the direction is unknown.
    /// Example: 5 with "right" fails 5 % 3 == 2 and stays 5.
    /// </summary>
    public int getLineByDirection(int lineId, string direction)
    {
        int output = -1;
        switch(direction)
		{
        
			case "top":
				output = lineId - 3;
			break;
			case "bottom":
				output = lineId + 3;
			break;
			case "right":
				output = lineId + 1;
			break;
			case "left":
				output = lineId - 1;
			break;
		}
        if(output < 0 || output > 8 || (direction == "right" && lineId % 3 == 2) || (direction == "left" && lineId % 3 == 0)) return lineId;
        return output;
    }
    
    /// <summary>
    /// Resolves the row first, then the column, so 0 toward 8 gives "bottom". Equal ids give
    /// "right".
    /// </summary>
    public string getDirectionForPoint(int curentPoint, int targetPoint)
    {
        int curentPointRow = getRowPosition(curentPoint); 
        int target = getRowPosition(targetPoint); 
        if(curentPointRow < target) return "bottom";
        if(curentPointRow > target) return "top";
        if(curentPoint > targetPoint) return "left";
        return "right";
    }
    
    /// <summary>
    /// Returns 1 to 3 for the top to bottom rows, and 1 for any id outside 0 to 8.
    /// </summary>
    private int getRowPosition(int line)
    {
        foreach(int i in row1)
        {
            if(i == line)
            {
                return 1;
            }
        }
        
        foreach(int i in row2)
        {
            if(i == line)
            {
                return 2;
            }
        }
        
        foreach(int i in row3)
        {
            if(i == line)
            {
                return 3;
            }
        }
        return 1;
    }
    
    /// <summary>
    /// Any other string is returned as given.
    /// </summary>
    public string getNegativeDirection(string direction)
    {
        switch(direction)
        {
            case "left":
                return "right";
            case "right":
                return "left";
            case "top":
                return "bottom";
            case "bottom":
                return "top";
        }
        return direction;
    }
}
