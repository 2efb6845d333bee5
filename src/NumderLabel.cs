/*
 * Draws an integer's last seven decimal digits from a texture of ten equal glyph cells, with digit
 * n in cell n. Seven square slots are laid out right to left from the draw rect's right edge, and
 * slot 0 holds the ones digit. Slots past the number's length hold -1 and are skipped. The
 * parameterless constructor loads only the texture, so InitializeRect must run before
 * InitializeNumber or Draw.
 */
using UnityEngine;

public class NumderLabel
{
    private const int NumderCount = 7;
    private const int NumbersLength = 10;
    private Texture _numbers;
    private NumberInfo[] _drawRect;

    public NumderLabel()
    {
        _numbers = (Texture)Resources.Load("Textures/GUI/LocationExplorer/TimeCounter/font");
    }


    public NumderLabel(Rect drawRect, int number)
    {
        Initialize(drawRect);
        InitializeNumber(number);
    }

    public NumderLabel(Rect drawRect)
    {
        Initialize(drawRect);        
    }


    private void Initialize(Rect drawRect)
    {
        _numbers = (Texture)Resources.Load("Textures/GUI/LocationExplorer/TimeCounter/font");
        InitializeRect(drawRect);
    }

    public void InitializeRect(Rect drawRect)
    {
        
        _drawRect =  new NumberInfo[NumderCount];
        float numberSize;
        // One glyph's width over its height, in integer division.
        int numderRatio = _numbers.width/NumbersLength/_numbers.height;
        // Digits fill the height unless seven of them would be wider than the rect; then each gets
        // a seventh of the width. A 140x40 rect with ratio 1 gives 280 > 140, so each slot is 20.
        if (drawRect.height*numderRatio*NumderCount > drawRect.width)
        {
            numberSize = drawRect.width/NumderCount;
        }
        else
        {
            numberSize = drawRect.height;
        }
        float currentX = drawRect.x + drawRect.width;
        for (int i = 0; i < NumderCount; i++)
        {
            _drawRect[i] = new NumberInfo
                              {
                                  Rect = new Rect(currentX - numberSize, drawRect.y, numberSize, numberSize),
                                  Number = -1
                              };
            currentX -= numberSize;
        }
    }

    public void InitializeNumber(int number)
    {
        string numberString = number.ToString();
        Debug.Log(number + " " + numberString);
        for (int i = 0; i < NumderCount; i++)
        {
            Debug.Log(i + " " + numberString.Length);
            if (i >= numberString.Length)
            {
                _drawRect[i].Number = -1;
            }
            else
            {
                
                // Digits are read from the end of the string, so the ones digit lands in the
                // rightmost slot, and numbers longer than seven digits lose their leading digits.
                _drawRect[i].Number = System.Convert.ToInt32(numberString[numberString.Length - 1 - i].ToString());
            }
        }
    }

    public void DrawNumber(int number)
    {
        InitializeNumber(number);
        Draw();
    }

    public void Draw()
    {
        for (int i = 0; i < NumderCount; i++)
        {
            if (_drawRect[i].Number != -1)
            {
                // For digit n, the texture coordinates start at x = n * 0.1 with width 0.1 over
                // the full height, so digit 3 covers 0.3 to 0.4.
                GUI.DrawTextureWithTexCoords
                    (_drawRect[i].Rect, _numbers,
                     new Rect( _drawRect[i].Number*0.1f, 0, 0.1f, 1f));
            }
        }
    }


}
