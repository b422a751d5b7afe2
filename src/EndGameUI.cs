/*
 * Runs the end-of-game credits screen. On start it hides the in-game canvas, fills one TextMeshPro
 * text with a credits block followed by a long block of legal and license notices, and gives UI
 * focus to a selectable. Each frame, and only while controller input is active, it snaps the
 * scrollbar to 1 once. After that, a confirm action leaves the screen and held up or down actions
 * move the scrollbar at a per-second rate. Leaving saves game state under a fixed key, loads the
 * main menu scene and deactivates this object so the per-frame checks stop. The two text builders
 * only return literal rich-text strings and touch no fields, and Start depends on the order in
 * which it joins them.
 */
using System.Collections.Generic;
using UnityEngine;
using TMPro;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using KetosGames.SceneTransition;

/// <summary>
/// Unity calls Start once before the first Update on which this component is enabled, so the text,
/// the canvas hiding and the focus are set up before any controller scrolling can run. The public
/// references are not null-checked here, so a missing one throws the first time it is used.
/// </summary>
public class EndGameUI : MonoBehaviour
{
    /// <summary>
    /// Receives the combined credits-and-legal string once in Start and is never written again, so
    /// any change to the content has to be made in Credits or LegalText. The strings carry
    /// TextMeshPro rich-text tags for bold and relative size, which the component renders as
    /// formatting rather than as literal text.
    /// </summary>
    public TextMeshProUGUI creditsText;
    /// <summary>
    /// Given selection focus in Start through Selectable.Select, which makes it the EventSystem's
    /// currently selected object. This lets navigation events reach the scroll area without the
    /// player clicking it first.
    /// </summary>
    public Selectable scrollObject;
    /// <summary>
    /// Driven directly by Update while controller input is active. Its value lives in Unity's 0 to
    /// 1 scrollbar range. This script sets it to 1 once, lowers it on Move Down and raises it on
    /// Move Up, so 1 is the end the player starts from.
    /// </summary>
    public Scrollbar scrollbar;
    /// <summary>
    /// Rate of scrollbar travel per second, not per frame, because Update multiplies it by
    /// Time.deltaTime. For example, with 0.25 at 60 frames per second, each frame of Move Down
    /// subtracts about 0.25 × 0.0167 ≈ 0.0042, and the full range from 1 to 0 takes about four
    /// seconds at any frame rate. A value of 0 turns controller scrolling off, and a negative value
    /// swaps the two directions.
    /// </summary>
    public float scrollingValuePerControllerAction;
    /// <summary>
    /// False until the first frame on which controller input is reported, then true for the life of
    /// this component, so the reset of the scrollbar to 1 runs at most once. If the player starts
    /// on mouse or keyboard and switches to a controller later, that single reset happens at the
    /// moment of switching and moves the view back to the starting end.
    /// </summary>
    bool initiated;

    // Start is called before the first frame update
    void Start()
    {
        // Hides the gameplay overlay so it is not drawn over the credits. This depends on the
        // shared GameManager instance and its canvas existing when this scene starts. If either is
        // missing, Start throws here and the text and focus steps below never run.
        GameManager.Instance.GetInGameCanvas().gameObject.SetActive(false);

        // Credits come first and the legal notices second. Nothing is inserted between them, so
        // the blank lines that end Credits and begin LegalText form the only gap. The text is
        // assigned once here and not rebuilt later.
        creditsText.text = Credits() + LegalText();

        // Runs last, so focus is given only after the text is in place. The selected object is
        // what receives navigation input from the EventSystem.
        scrollObject.Select();
    }

    // Update is called once per frame
    void Update()
    {
        // Scrolling and the confirm action are handled here only for controller input; with other
        // input this method does nothing, and leaving the screen relies on NavigateToMainMenu
        // being invoked from elsewhere, which is why it is public. The check repeats every frame,
        // so a change of input type takes effect on the next frame.
        if (Settings.IsControllerInput)
        {
            // One-time setup on the first controller frame rather than in Start, so it happens
            // only once a controller is actually in use.
            if (!initiated)
            {
                // Nothing ever resets this flag, so every later frame skips this block.
                initiated = true;
                // Puts the scrollbar at the end of its range that Move Down moves away from, so
                // the player begins at that end. This runs in the same frame as the input checks
                // below, so a Move Down held on this first frame already subtracts one step from
                // 1.
                scrollbar.value = 1;
            }
            // Confirm is checked first and the three branches are exclusive. In a frame where OK
            // is reported, scroll input is ignored. If Move Down and Move Up are both held, only
            // Move Down is applied.
            if (Player.Instance.GetInputAction("OK"))
            {
                // This call deactivates the object, so Update no longer runs here and a held or
                // repeated OK cannot start a second save or scene load from this component.
                NavigateToMainMenu();
            }
            else if (Player.Instance.GetInputActionHold("Move Down"))
            {
                // Subtracts a step that does not depend on frame rate. For example, with a rate of
                // 0.5 and a 0.02-second frame, the value drops from 1.0 to 0.99. The result goes
                // straight back to the scrollbar, whose own handling of values below 0 decides
                // what happens at the end of the text.
                scrollbar.value -= scrollingValuePerControllerAction * Time.deltaTime;
            }
            else if(Player.Instance.GetInputActionHold("Move Up"))
            {
                // Mirrors the Move Down branch with the same step size, moving back toward 1. For
                // example, 0.40 becomes 0.41 with a rate of 0.5 and a 0.02-second frame. Reached
                // only when neither OK nor Move Down was reported this frame.
                scrollbar.value += scrollingValuePerControllerAction * Time.deltaTime;
            }
        }
    }

    /// <summary>
    /// Public, so it can be called outside Update as well as from the controller OK branch. Its
    /// steps run in a fixed order: save, request the scene load, then disable this object.
    /// </summary>
    public void NavigateToMainMenu()
    {
        // Saved under a fixed key before the scene load is requested, so the save is attempted
        // even if the load replaces this scene at once. Every call writes that same key again
        // rather than creating a new entry.
        GameState.SaveToDisk("ch1end");

        // The target scene is named only by this string, so renaming the main menu scene means
        // changing it here as well.
        SceneLoader.LoadScene("MainMenu");
        // Deactivating the GameObject stops Update and hides this object and its children,
        // whatever the timing of the scene load. Other components on the same object are switched
        // off with it.
        gameObject.SetActive(false);
    }

    /// <summary>
    /// Returns the credits block as TextMeshPro rich text. It reads no fields and has no side
    /// effects, so every call gives the same string. Its bold and enlarged styling sets the heading
    /// and role lines apart from the smaller legal text that follows.
    /// </summary>
    private string Credits()
    {
        // Starts empty and receives a single += of the literal below, so the returned value is
        // exactly that literal and edits belong there.
        string text = "";

        // Each entry ends with \r\n so it sits on its own line. size=+5 enlarges the text relative
        // to the component's base font size. The closing pair of \r\n leaves blank lines before
        // LegalText's output when Start joins the two.
        text += "<b><size=+5>Credits\r\n" +
                "Alex Morgan - Programming\r\n" +
                "Dana Brooks - Game Design\r\n" +
                "Chris Ward - Programming\r\n" +
                "Tom Fielding - Models, Animations\r\n" +
                "Leo Hartman - Textures, Models\r\n" +
                "Sam Keller - Testing, Marketing\r\n" +
                "Peter Holt Jr. - Voice of the Padre, Editor</b></size>\r\n" +
                "George Lane - Music\r\n" +
                "Claude Perrin - Music\r\n" +
                "Kevin Reed - 2D Arts\r\n" + "\r\n" +
                "Special Thanks:\r\n" +
                "Rachel B. Stone," +
                "Cindy Gray, Simon Carter, Greg, Gabriel, Eli (PixelWanderer), Cory, Hank, " +
                "Sketchy, GraniteBee, Nolan\r\n" +
                "All our Discord and Brightlocker community\r\n</size></b>" +
                "\r\n\r\n";

        // Returned to Start, which places it before LegalText's result.
        return text;
    }

    /// <summary>
    /// Returns all license and attribution notices as one rich-text string: a slightly enlarged
    /// bold heading, then the body at a reduced size. Like Credits, it reads no state and returns
    /// the same string on every call. Its leading blank lines add to the space after the credits
    /// block.
    /// </summary>
    private string LegalText()
    {
        // As in Credits, an empty start plus one += makes the result exactly the literal that
        // follows.
        string text = "";

        // size=+2 enlarges the heading, and size=-3 shrinks everything after it relative to the
        // base font size, which keeps the long notices compact. Line breaks come only from the
        // explicit \r\n sequences inside the literals. Any other wrapping of long paragraphs
        // depends on the width of the text box.
        text += "<b><size=+2>\r\n" +
                "\r\n" +
                "Legal </b></size>\r\n" +
                "<b><size=-3>" +
                "\r\n\r\n" +
                "Music:\r\n" +
                "Piano loop 1E71 by Setuniman © 2018  |  All Rights Reserved " +
                "\r\n\r\n" +
                "Fonts:\r\n" +
                "Bitmgothic is a free font created by Nomi in the summer of 2012. Much <3 Nomi!\r\n" +
                "\r\n" +
                "Vollkorn by FRiTZe © Friedrich Althausen http://www.grafikfritze.de/\r\n" +
                "\r\n" +
                "Vollkorn is licensed under the SIL Open Font Livense, Version 1.1\r\n" +
                "\r\n" +
                "SIL OPEN FONT LICENSE Version 1.1 - 26 February 2007\r\n" +
                "—————————————————————————————-\r\n" +
                "\r\n" +
                "PREAMBLE\r\n" +
                "The goals of the Open Font License (OFL) are to stimulate worldwide development of collaborative font projects,\r\n" +
                "to support the font creation efforts of academic and linguistic communities, and to provide a free and open\r\n" +
                "framework in which fonts may be shared and improved in partnership with others.\r\n" +
                "\r\n" +
                "The OFL allows the licensed fonts to be used, studied, modified and redistributed freely as long as they are not sold by themselves.\r\n" +
                "The fonts, including any derivative works, can be bundled, embedded, redistributed and/or sold with any software provided that any \r\n" +
                "reserved names are not used by derivative works. The fonts and derivatives, however, cannot be released under any other type of\r\n" +
                "license. The requirement for fonts to remain under this license does not apply to any document created using the fonts or their derivatives.\r\n" +
                "\r\n" +
                "DEFINITIONS\r\n" +
                "“Font Software” refers to the set of files released by the Copyright Holder(s) under this license and clearly marked as such.\r\n" +
                "This may include source files, build scripts and documentation.\r\n" +
                "\r\n" +
                "“Reserved Font Name” refers to any names specified as such after the copyright statement(s).\r\n" +
                "\r\n" +
                "“Original Version” refers to the collection of Font Software components as distributed by the Copyright Holder(s).\r\n" +
                "\r\n" +
                "“Modified Version” refers to any derivative made by adding to, deleting, or substituting—in part or in whole—any of the components\r\n" +
                "of the Original Version, by changing formats or by porting the Font Software to a new environment.\r\n" +
                "\r\n" +
                "“Author” refers to any designer, engineer, programmer, technical writer or other person who contributed to the Font Software.\r\n" +
                "\r\n" +
                "PERMISSION & CONDITIONS\r\n" +
                "Permission is hereby granted, free of charge, to any person obtaining a copy of the Font Software, to use, study, copy, merge,\r\n" +
                "embed, modify, redistribute, and sell modified and unmodified copies of the Font Software, subject to the following conditions:\r\n" +
                "\r\n" +
                "1) Neither the Font Software nor any of its individual components, in Original or Modified Versions, may be sold by itself.\r\n" +
                "\r\n" +
                "2) Original or Modified Versions of the Font Software may be bundled, redistributed and/or sold with any software, provided that\r\n" +
                "each copy contains the above copyright notice and this license. These can be included either as stand-alone text files,\r\n" +
                "human-readable headers or in the appropriate machine-readable metadata fields within text or binary files as long as those fields\r\n" +
                "can be easily viewed by the user.\r\n" +
                "\r\n" +
                "3) No Modified Version of the Font Software may use the Reserved Font Name(s) unless explicit written permission is granted\r\n" +
                "by the corresponding Copyright Holder. This restriction only applies to the primary font name as presented to the users.\r\n" +
                "\r\n" +
                "4) The name(s) of the Copyright Holder(s) or the Author(s) of the Font Software shall not be used to promote, endorse or advertise\r\n" +
                "any Modified Version, except to acknowledge the contribution(s) of the Copyright Holder(s) and the Author(s) or with their explicit written permission.\r\n" +
                "\r\n" +
                "5) The Font Software, modified or unmodified, in part or in whole, must be distributed entirely under this license,\r\n" +
                " and must not be distributed under any other license. The requirement for fonts to remain under this license does not apply\r\n" +
                " to any document created using the Font Software.\r\n" +
                "\r\n" +
                "TERMINATION\r\n" +
                "This license becomes null and void if any of the above conditions are not met.\r\n" +
                "\r\n" +
                "DISCLAIMER\r\n" +
                "THE FONT SOFTWARE IS PROVIDED “AS IS”, WITHOUT WARRANTY OF ANY KIND, EXPRESS OR IMPLIED, INCLUDING BUT NOT LIMITED\r\n" +
                "TO ANY WARRANTIES OF MERCHANTABILITY, FITNESS FOR A PARTICULAR PURPOSE AND NONINFRINGEMENT OF COPYRIGHT, PATENT, TRADEMARK,\r\n" +
                "OR OTHER RIGHT. IN NO EVENT SHALL THE COPYRIGHT HOLDER BE LIABLE FOR ANY CLAIM, DAMAGES OR OTHER LIABILITY, INCLUDING ANY GENERAL,\r\n" +
                "SPECIAL, INDIRECT, INCIDENTAL, OR CONSEQUENTIAL DAMAGES, WHETHER IN AN ACTION OF CONTRACT, TORT OR OTHERWISE, ARISING FROM,\r\n" +
                "OUT OF THE USE OR INABILITY TO USE THE FONT SOFTWARE OR FROM OTHER DEALINGS IN THE FONT SOFTWARE.\r\n" +
                "\r\n" +
                "Plug-ins:\r\n" +
                "\r\n" +
                "Uses Rewired\r\n" +
                "\r\n" +
                "Licenses for open-source libraries or source code used in this package:\r\n\r\n" +
                "-----------------------------------------------------------------------\r\n" +
                "\r\n" +
                "DotNetZip licenses:\r\n" +
                "\r\n" +
                "---\r\n" +
                "\r\n" +
                "Microsoft Public License (Ms-PL)\r\n" +
                "\r\n" +
                "This license governs use of the accompanying software, the DotNetZip library (“the software“). If you use the software,\r\n" +
                "you accept this license. If you do not accept the license, do not use the software.\r\n\r\n" +
                "1. Definitions\r\n\r\n" +
                "The terms “reproduce,“ “reproduction,“ “derivative works,“ and “distribution“ have the same meaning here as under U.S. copyright law." +
                "\r\n\r\n" +
                "A “contribution“ is the original software, or any additions or changes to the software.\r\n\r\n" +
                "A “contributor“ is any person that distributes its contribution under this license.\r\n\r\n" +
                "“Licensed patents“ are a contributor's patent claims that read directly on its contribution.\r\n\r\n" +
                "2. Grant of Rights\r\n\r\n" +
                "(A) Copyright Grant- Subject to the terms of this license, including the license conditions and limitations in section 3,\r\n" +
                "each contributor grants you a non-exclusive, worldwide, royalty-free copyright license to reproduce its contribution,\r\n" +
                "prepare derivative works of its contribution, and distribute its contribution or any derivative works that you create.\r\n\r\n" +
                "(B) Patent Grant- Subject to the terms of this license, including the license conditions and limitations in section 3,\r\n" +
                "each contributor grants you a non-exclusive, worldwide, royalty-free license under its licensed patents to make, have made,\r\n" +
                "use, sell, offer for sale, import, and/or otherwise dispose of its contribution in the software or derivative works of the\r\n" +
                "contribution in the software.\r\n\r\n" +
                "3. Conditions and Limitations\r\n\r\n" +
                "(A) No Trademark License- This license does not grant you rights to use any contributors' name, logo, or trademarks.\r\n\r\n" +
                "(B) If you bring a patent claim against any contributor over patents that you claim are infringed by the software, your patent\r\n" +
                "license from such contributor to the software ends automatically.\r\n\r\n" +
                "(C) If you distribute any portion of the software, you must retain all copyright, patent, trademark, and attribution notices\r\n that are present in the software.\r\n\r\n" +
                "(D) If you distribute any portion of the software in source code form, you may do so only under this license by including\r\n" +
                "a complete copy of this license with your distribution. If you distribute any portion of the software in compiled or object code\r\n" +
                "form, you may only do so under a license that complies with this license.\r\n\r\n" +
                "(E) The software is licensed “as-is.“ You bear the risk of using it. The contributors give no express warranties,\r\n" +
                "guarantees or conditions. You may have additional consumer rights under your local laws which this license cannot change.\r\n" +
                "To the extent permitted under your local laws, the contributors exclude the implied warranties of merchantability, fitness for\r\n" +
                "a particular purpose and non-infringement.\r\n" +
                "\r\n" +
                "---\r\n" +
                "\r\n" +
                "The following licenses govern use of the accompanying software, the\r\n" +
                "DotNetZip library (“the software“). If you use the software, you accept\r\n" +
                "these licenses. If you do not accept the license, do not use the software." +
                "\r\n\r\n" +
                "The managed ZLIB code included in Ionic.Zlib.dll and Ionic.Zip.dll is\r\n" +
                "modified code, based on jzlib." +
                "\r\n\r\n" +
                "\r\n\r\n" +
                "The following notice applies to jzlib:" +
                "\r\n" +
                "-----------------------------------------------------------------------" +
                "\r\n\r\n" +
                "Copyright (c) 2000,2001,2002,2003 ymnk, JCraft,Inc. All rights reserved." +
                "\r\n\r\n" +
                "Redistribution and use in source and binary forms, with or without\r\n" +
                "modification, are permitted provided that the following conditions are met:" +
                "\r\n\r\n" +
                "1. Redistributions of source code must retain the above copyright notice,\r\n" +
                "this list of conditions and the following disclaimer." +
                "\r\n\r\n" +
                "2. Redistributions in binary form must reproduce the above copyright\r\n" +
                "notice, this list of conditions and the following disclaimer in\r\n" +
                "the documentation and/or other materials provided with the distribution." +
                "\r\n\r\n" +
                "3. The names of the authors may not be used to endorse or promote products\r\n" +
                "derived from this software without specific prior written permission." +
                "\r\n\r\n" +
                "THIS SOFTWARE IS PROVIDED ``AS IS'' AND ANY EXPRESSED OR IMPLIED WARRANTIES,\r\n" +
                "INCLUDING, BUT NOT LIMITED TO, THE IMPLIED WARRANTIES OF MERCHANTABILITY AND\r\n" +
                "FITNESS FOR A PARTICULAR PURPOSE ARE DISCLAIMED. IN NO EVENT SHALL JCRAFT,\r\n" +
                "INC. OR ANY CONTRIBUTORS TO THIS SOFTWARE BE LIABLE FOR ANY DIRECT, INDIRECT,\r\n" +
                "INCIDENTAL, SPECIAL, EXEMPLARY, OR CONSEQUENTIAL DAMAGES (INCLUDING, BUT NOT\r\n" +
                "LIMITED TO, PROCUREMENT OF SUBSTITUTE GOODS OR SERVICES; LOSS OF USE, DATA,\r\n" +
                "OR PROFITS; OR BUSINESS INTERRUPTION) HOWEVER CAUSED AND ON ANY THEORY OF\r\n" +
                "LIABILITY, WHETHER IN CONTRACT, STRICT LIABILITY, OR TORT (INCLUDING\r\n" +
                "NEGLIGENCE OR OTHERWISE) ARISING IN ANY WAY OUT OF THE USE OF THIS SOFTWARE,\r\n" +
                "EVEN IF ADVISED OF THE POSSIBILITY OF SUCH DAMAGE." +
                "\r\n\r\n" +
                "-----------------------------------------------------------------------" +
                "\r\n\r\n" +
                "jzlib is based on zlib-1.1.3." +
                "\r\n\r\n" +
                "The following notice applies to zlib:" +
                "\r\n\r\n" +
                "-----------------------------------------------------------------------" +
                "\r\n\r\n" +
                "Copyright (C) 1995-2004 Jean-loup Gailly and Mark Adler" +
                "\r\n\r\n" +
                "  The ZLIB software is provided 'as-is', without any express or implied\r\n" +
                "  warranty.  In no event will the authors be held liable for any damages\r\n" +
                "  arising from the use of this software.\r\n" +
                "\r\n" +
                "  Permission is granted to anyone to use this software for any purpose,\r\n" +
                "  including commercial applications, and to alter it and redistribute it\r\n" +
                "  freely, subject to the following restrictions:\r\n" +
                "\r\n" +
                "  1. The origin of this software must not be misrepresented; you must not\r\n" +
                "     claim that you wrote the original software. If you use this software\r\n" +
                "     in a product, an acknowledgment in the product documentation would be\r\n" +
                "     appreciated but is not required.\r\n" +
                "  2. Altered source versions must be plainly marked as such, and must not be\r\n" +
                "     misrepresented as being the original software.\r\n" +
                "  3. This notice may not be removed or altered from any source distribution.\r\n" +
                "\r\n" +
                "  Jean-loup Gailly jloup@gzip.org\r\n" +
                "  Mark Adler madler@alumni.caltech.edu" +
                "\r\n\r\n\r\n" +
                "-----------------------------------------------------------------------" +
                "\r\n" +
                "\r\n" +
                "DDHidLib License:" +
                "\r\n\r\n" +
                "Copyright (c) 2007 Dave Dribin" +
                "\r\n\r\n" +
                "Permission is hereby granted, free of charge, to any person obtaining a copy\r\n" +
                " of this software and associated documentation files (the “Software“), to deal\r\n" +
                " in the Software without restriction, including without limitation the rights\r\n" +
                " to use, copy, modify, merge, publish, distribute, sublicense, and/or sell\r\n" +
                " copies of the Software, and to permit persons to whom the Software is\r\n" +
                " furnished to do so, subject to the following conditions:" +
                "\r\n\r\n" +
                "The above copyright notice and this permission notice shall be included in\r\n" +
                " all copies or substantial portions of the Software." +
                "\r\n\r\n" +
                "THE SOFTWARE IS PROVIDED “AS IS“, WITHOUT WARRANTY OF ANY KIND, EXPRESS OR\r\n" +
                " IMPLIED, INCLUDING BUT NOT LIMITED TO THE WARRANTIES OF MERCHANTABILITY,\r\n" +
                " FITNESS FOR A PARTICULAR PURPOSE AND NONINFRINGEMENT. IN NO EVENT SHALL THE\r\n" +
                " AUTHORS OR COPYRIGHT HOLDERS BE LIABLE FOR ANY CLAIM, DAMAGES OR OTHER\r\n" +
                " LIABILITY, WHETHER IN AN ACTION OF CONTRACT, TORT OR OTHERWISE, ARISING FROM,\r\n" +
                " OUT OF OR IN CONNECTION WITH THE SOFTWARE OR THE USE OR OTHER DEALINGS IN\r\n" +
                " THE SOFTWARE." +
                "  \r\n" +
                "----------------" +
                "\r\n\r\n" +
                "The version of the DDHidLib included was modified from the source." +
                "\r\n\r\n" +
                "-----------------------------------------------------------------------" +
                "\r\n" +
                "\r\n" +
                "Sharp DX License:" +
                "\r\n\r\n" +
                "Copyright (c) 2010-2013 SharpDX - Alexandre Mutel" +
                "\r\n\r\n" +
                "Permission is hereby granted, free of charge, to any person obtaining a copy\r\n" +
                "of this software and associated documentation files (the “Software“), to deal\r\n" +
                "in the Software without restriction, including without limitation the rights\r\n" +
                "to use, copy, modify, merge, publish, distribute, sublicense, and/or sell\r\n" +
                "copies of the Software, and to permit persons to whom the Software is\r\n" +
                "furnished to do so, subject to the following conditions:" +
                "\r\n\r\n" +
                "The above copyright notice and this permission notice shall be included in\r\n" +
                "all copies or substantial portions of the Software." +
                "\r\n\r\n" +
                "THE SOFTWARE IS PROVIDED “AS IS“, WITHOUT WARRANTY OF ANY KIND, EXPRESS OR\r\n" +
                "IMPLIED, INCLUDING BUT NOT LIMITED TO THE WARRANTIES OF MERCHANTABILITY,\r\n" +
                "FITNESS FOR A PARTICULAR PURPOSE AND NONINFRINGEMENT. IN NO EVENT SHALL THE\r\n" +
                "AUTHORS OR COPYRIGHT HOLDERS BE LIABLE FOR ANY CLAIM, DAMAGES OR OTHER\r\n" +
                "LIABILITY, WHETHER IN AN ACTION OF CONTRACT, TORT OR OTHERWISE, ARISING FROM,\r\n" +
                "OUT OF OR IN CONNECTION WITH THE SOFTWARE OR THE USE OR OTHER DEALINGS IN\r\n" +
                "THE SOFTWARE." +
                "\r\n\r\n" +
                "----------------" +
                "\r\n\r\n" +
                "The version of the SharpDX included was modified from the source." +
                "\r\n\r\n" +
                "-----------------------------------------------------------------------" +
                "\r\n" +
                "\r\n" +
                "MonoMac License:" +
                "\r\n\r\n" +
                "Copyright 2010, Novell, Inc." +
                "\r\n" +
                "Copyright 2011, 2012 Xamarin Inc" +
                "\r\n" +
                "\r\n" +
                "Permission is hereby granted, free of charge, to any person obtaining" +
                "\r\n" +
                "a copy of this software and associated documentation files (the" +
                "\r\n" +
                "“Software“), to deal in the Software without restriction, including" +
                "\r\n" +
                "without limitation the rights to use, copy, modify, merge, publish," +
                "\r\n" +
                "distribute, sublicense, and/or sell copies of the Software, and to" +
                "\r\n" +
                "permit persons to whom the Software is furnished to do so, subject to" +
                "\r\n" +
                "the following conditions:" +
                "\r\n\r\n" +
                "The above copyright notice and this permission notice shall be" +
                "\r\n" +
                "included in all copies or substantial portions of the Software." +
                "\r\n\r\n" +
                "THE SOFTWARE IS PROVIDED “AS IS“, WITHOUT WARRANTY OF ANY KIND," +
                "\r\n" +
                "EXPRESS OR IMPLIED, INCLUDING BUT NOT LIMITED TO THE WARRANTIES OF" +
                "\r\n" +
                "MERCHANTABILITY, FITNESS FOR A PARTICULAR PURPOSE AND" +
                "\r\n" +
                "NONINFRINGEMENT. IN NO EVENT SHALL THE AUTHORS OR COPYRIGHT HOLDERS BE" +
                "\r\n" +
                "LIABLE FOR ANY CLAIM, DAMAGES OR OTHER LIABILITY, WHETHER IN AN ACTION" +
                "\r\n" +
                "OF CONTRACT, TORT OR OTHERWISE, ARISING FROM, OUT OF OR IN CONNECTION" +
                "\r\n" +
                "WITH THE SOFTWARE OR THE USE OR OTHER DEALINGS IN THE SOFTWARE." +
                "\r\n" +
                "----------------" +
                "\r\n\r\n" +
                "The version of the MonoMac included was modified from the source." +
                "\r\n\r\n" +
                "-----------------------------------------------------------------------" +
                "\r\n" +
                "\r\n" +
                "HidLibrary License:" +
                "\r\n\r\n" +
                "Copyright (c) 2010 Ultraviolet Catastrophe" +
                "\r\n\r\n" +
                "Permission is hereby granted, free of charge, to any person obtaining a copy " +
                "\r\n" +
                "of this software and associated documentation files (the “Software“), to deal " +
                "\r\n" +
                "in the Software without restriction, including without limitation the rights " +
                "\r\n" +
                "to use, copy, modify, merge, publish, distribute, sublicense, and/or sell " +
                "\r\n" +
                "copies of the Software, and to permit persons to whom the Software is furnished " +
                "\r\n" +
                "to do so, subject to the following conditions:" +
                "\r\n\r\n" +
                "The above copyright notice and this permission notice shall be included in all " +
                "\r\n" +
                "copies or substantial portions of the Software." +
                "\r\n\r\n" +
                "THE SOFTWARE IS PROVIDED “AS IS“, WITHOUT WARRANTY OF ANY KIND, EXPRESS OR IMPLIED, " +
                "\r\n" +
                "INCLUDING BUT NOT LIMITED TO THE WARRANTIES OF MERCHANTABILITY, FITNESS FOR A " +
                "\r\n" +
                "PARTICULAR PURPOSE AND NONINFRINGEMENT. IN NO EVENT SHALL THE AUTHORS OR COPYRIGHT " +
                "\r\n" +
                "HOLDERS BE LIABLE FOR ANY CLAIM, DAMAGES OR OTHER LIABILITY, WHETHER IN AN ACTION " +
                "\r\n" +
                "OF CONTRACT, TORT OR OTHERWISE, ARISING FROM, OUT OF OR IN CONNECTION WITH THE " +
                "\r\n" +
                "SOFTWARE OR THE USE OR OTHER DEALINGS IN THE SOFTWARE." +
                "\r\n" +
                "----------------" +
                "\r\n\r\n" +
                "The version of the HidLibrary included was modified from the source." +
                "\r\n\r\n" +
                "-----------------------------------------------------------------------" +
                "\r\n" +
                "\r\n" +
                "Rotorz Reorderable List License:\r\n" +
                "Source: https://bitbucket.org/rotorz/reorderable-list-editor-field-for-unity" +
                "\r\n\r\n" +
                "The MIT License (MIT)" +
                "\r\n\r\n" +
                "Copyright (c) 2013 Rotorz Limited" +
                "\r\n\r\n" +
                "Permission is hereby granted, free of charge, to any person obtaining a copy\r\n" +
                "of this software and associated documentation files (the “Software“), to deal\r\n" +
                "in the Software without restriction, including without limitation the rights\r\n" +
                "to use, copy, modify, merge, publish, distribute, sublicense, and/or sell\r\n" +
                "copies of the Software, and to permit persons to whom the Software is\r\n" +
                "furnished to do so, subject to the following conditions:" +
                "\r\n\r\n" +
                "The above copyright notice and this permission notice shall be included in all\r\n" +
                "copies or substantial portions of the Software." +
                "\r\n\r\n" +
                "THE SOFTWARE IS PROVIDED “AS IS“, WITHOUT WARRANTY OF ANY KIND, EXPRESS OR\r\n" +
                "IMPLIED, INCLUDING BUT NOT LIMITED TO THE WARRANTIES OF MERCHANTABILITY,\r\n" +
                "FITNESS FOR A PARTICULAR PURPOSE AND NONINFRINGEMENT. IN NO EVENT SHALL THE\r\n" +
                "AUTHORS OR COPYRIGHT HOLDERS BE LIABLE FOR ANY CLAIM, DAMAGES OR OTHER\r\n" +
                "LIABILITY, WHETHER IN AN ACTION OF CONTRACT, TORT OR OTHERWISE, ARISING FROM,\r\n" +
                "OUT OF OR IN CONNECTION WITH THE SOFTWARE OR THE USE OR OTHER DEALINGS IN THE\r\n" +
                "SOFTWARE.\r\n" +
                "\r\n" +
                "-----------------------------------------------------------------------" +
                "\r\n" +
                "\r\n" +
                "SimpleJSON\r\n" +
                "Source: https://github.com/facebook-csharp-sdk/simple-json" +
                "\r\n\r\n" +
                "Copyright (c) 2011, The Outercurve Foundation" +
                "\r\n\r\n" +
                "Permission is hereby granted, free of charge, to any person obtaining\r\n" +
                "a copy of this software and associated documentation files (the\r\n" +
                "“Software“), to deal in the Software without restriction, including\r\n" +
                "without limitation the rights to use, copy, modify, merge, publish,\r\n" +
                "distribute, sublicense, and/or sell copies of the Software, and to\r\n" +
                "permit persons to whom the Software is furnished to do so, subject to\r\n" +
                "the following conditions:\r\n" +
                "\r\n" +
                "The above copyright notice and this permission notice shall be\r\n" +
                "included in all copies or substantial portions of the Software.\r\n" +
                "\r\n" +
                "THE SOFTWARE IS PROVIDED “AS IS“, WITHOUT WARRANTY OF ANY KIND,\r\n" +
                "EXPRESS OR IMPLIED, INCLUDING BUT NOT LIMITED TO THE WARRANTIES OF\r\n" +
                "MERCHANTABILITY, FITNESS FOR A PARTICULAR PURPOSE AND\r\n" +
                "NONINFRINGEMENT. IN NO EVENT SHALL THE AUTHORS OR COPYRIGHT HOLDERS BE\r\n" +
                "LIABLE FOR ANY CLAIM, DAMAGES OR OTHER LIABILITY, WHETHER IN AN ACTION\r\n" +
                "OF CONTRACT, TORT OR OTHERWISE, ARISING FROM, OUT OF OR IN CONNECTION\r\n" +
                "WITH THE SOFTWARE OR THE USE OR OTHER DEALINGS IN THE SOFTWARE." +
                "\r\n\r\n" +
                "-----------------------------------------------------------------------" +
                "\r\n" +
                "\r\n" +
                "Simple DirectMedia Layer library\r\n" +
                "Source: https://www.libsdl.org" +
                "\r\n\r\n" +
                "This software is provided 'as-is', without any express or implied\r\n" +
                "warranty.  In no event will the authors be held liable for any damages\r\n" +
                "arising from the use of this software.\r\n\r\n" +
                "Permission is granted to anyone to use this software for any purpose,\r\n" +
                "including commercial applications, and to alter it and redistribute it\r\n" +
                "freely, subject to the following restrictions:" +
                "\r\n\r\n" +
                "1. The origin of this software must not be misrepresented; you must not\r\n" +
                "   claim that you wrote the original software. If you use this software\r\n" +
                "   in a product, an acknowledgment in the product documentation would be\r\n" +
                "   appreciated but is not required.\r\n" +
                "2. Altered source versions must be plainly marked as such, and must not be\r\n" +
                "   misrepresented as being the original software.\r\n" +
                "3. This notice may not be removed or altered from any source distribution.\r\n" +
                "\r\n" +
                "-----------------------------------------------------------------------" +
                "\r\n\r\n" +
                "Permission is hereby granted, free of charge, to any person obtaining a copy\r\n" +
                "of this software and associated documentation files (the “Software“), to deal\r\n" +
                "in the Software without restriction, including without limitation the rights\r\n" +
                "to use, copy, modify, merge, publish, distribute, sublicense, and/or sell\r\n" +
                "copies of the Software, and to permit persons to whom the Software is\r\n" +
                "furnished to do so, subject to the following conditions:" +
                "\r\n\r\n" +
                "The above copyright notice and this permission notice shall be included in\r\n" +
                "all copies or substantial portions of the Software." +
                "\r\n\r\n" +
                "THE SOFTWARE IS PROVIDED “AS IS“, WITHOUT WARRANTY OF ANY KIND, EXPRESS OR\r\n" +
                "IMPLIED, INCLUDING BUT NOT LIMITED TO THE WARRANTIES OF MERCHANTABILITY,\r\n" +
                "FITNESS FOR A PARTICULAR PURPOSE AND NONINFRINGEMENT. IN NO EVENT SHALL THE\r\n" +
                "AUTHORS OR COPYRIGHT HOLDERS BE LIABLE FOR ANY CLAIM, DAMAGES OR OTHER\r\n" +
                "LIABILITY, WHETHER IN AN ACTION OF CONTRACT, TORT OR OTHERWISE, ARISING FROM,\r\n" +
                "OUT OF OR IN CONNECTION WITH THE SOFTWARE OR THE USE OR OTHER DEALINGS IN\r\n" +
                "THE SOFTWARE.\r\n" +
                "\r\n" +
                "-----------------------------------------------------------------------" +
                "\r\n" +
                "\r\n" +
                "Tiny Json\r\n" +
                "Source: https://github.com/zanders3/json/blob/master/src/JSONParser.cs" +
                "\r\n\r\n" +
                "The MIT License (MIT)" +
                "\r\n\r\n" +
                "Copyright (c) 2015 Alex Parker" +
                "\r\n\r\n" +
                "Permission is hereby granted, free of charge, to any person obtaining a copy of\r\n" +
                "this software and associated documentation files (the “Software“), to deal in\r\n" +
                "the Software without restriction, including without limitation the rights to\r\n" +
                "use, copy, modify, merge, publish, distribute, sublicense, and/or sell copies of\r\n" +
                "the Software, and to permit persons to whom the Software is furnished to do so,\r\n" +
                "subject to the following conditions:\r\n" +
                "\r\n" +
                "The above copyright notice and this permission notice shall be included in all\r\n" +
                "copies or substantial portions of the Software.\r\n" +
                "\r\n" +
                "THE SOFTWARE IS PROVIDED “AS IS“, WITHOUT WARRANTY OF ANY KIND, EXPRESS OR\r\n" +
                "IMPLIED, INCLUDING BUT NOT LIMITED TO THE WARRANTIES OF MERCHANTABILITY, FITNESS\r\n" +
                "FOR A PARTICULAR PURPOSE AND NONINFRINGEMENT. IN NO EVENT SHALL THE AUTHORS OR\r\n" +
                "COPYRIGHT HOLDERS BE LIABLE FOR ANY CLAIM, DAMAGES OR OTHER LIABILITY, WHETHER\r\n" +
                "IN AN ACTION OF CONTRACT, TORT OR OTHERWISE, ARISING FROM, OUT OF OR IN\r\n" +
                "CONNECTION WITH THE SOFTWARE OR THE USE OR OTHER DEALINGS IN THE SOFTWARE." +
                "\r\n\r\n" +
                "-----------------------------------------------------------------------" +
                "\r\n" +
                "\r\n" +
                "Emscripten\r\n" +
                "Source: https://github.com/kripken/emscripten" +
                "\r\n\r\n" +
                "Copyright (c) 2010-2014 Emscripten authors, see AUTHORS file." +
                "\r\n\r\n" +
                "Permission is hereby granted, free of charge, to any person obtaining a copy\r\n" +
                "of this software and associated documentation files (the “Software“), to deal\r\n" +
                "in the Software without restriction, including without limitation the rights\r\n" +
                "to use, copy, modify, merge, publish, distribute, sublicense, and/or sell\r\n" +
                "copies of the Software, and to permit persons to whom the Software is\r\n" +
                "furnished to do so, subject to the following conditions:\r\n" +
                "\r\n" +
                "The above copyright notice and this permission notice shall be included in\r\n" +
                "all copies or substantial portions of the Software.\r\n" +
                "\r\n" +
                "THE SOFTWARE IS PROVIDED “AS IS“, WITHOUT WARRANTY OF ANY KIND, EXPRESS OR\r\n" +
                "IMPLIED, INCLUDING BUT NOT LIMITED TO THE WARRANTIES OF MERCHANTABILITY,\r\n" +
                "FITNESS FOR A PARTICULAR PURPOSE AND NONINFRINGEMENT. IN NO EVENT SHALL THE\r\n" +
                "AUTHORS OR COPYRIGHT HOLDERS BE LIABLE FOR ANY CLAIM, DAMAGES OR OTHER\r\n" +
                "LIABILITY, WHETHER IN AN ACTION OF CONTRACT, TORT OR OTHERWISE, ARISING FROM,\r\n" +
                "OUT OF OR IN CONNECTION WITH THE SOFTWARE OR THE USE OR OTHER DEALINGS IN\r\n" +
                "THE SOFTWARE.\r\n" +
                "\r\n" +
                "-----------------------------------------------------------------------" +
                "\r\n" +
                "\r\n" +
                "Uses LeanTween" +
                "\r\n\r\n" +
                "The MIT License (MIT)" +
                "\r\n" +
                "\r\n" +
                "Copyright (c) 2017 Russell Savage - Dented Pixel" +
                "\r\n" +
                "\r\n" +
                "Permission is hereby granted, free of charge, to any person obtaining a copy" +
                "\r\n" +
                "of this software and associated documentation files (the “Software“), to deal" +
                "\r\n" +
                "in the Software without restriction, including without limitation the rights" +
                "\r\n" +
                "to use, copy, modify, merge, publish, distribute, sublicense, and/or sell" +
                "\r\n" +
                "copies of the Software, and to permit persons to whom the Software is" +
                "\r\n" +
                "furnished to do so, subject to the following conditions:" +
                "\r\n" +
                "\r\n" +
                "The above copyright notice and this permission notice shall be included in all" +
                "\r\n" +
                "copies or substantial portions of the Software." +
                "\r\n" +
                "\r\n" +
                "THE SOFTWARE IS PROVIDED “AS IS“, WITHOUT WARRANTY OF ANY KIND, EXPRESS OR" +
                "\r\n" +
                "IMPLIED, INCLUDING BUT NOT LIMITED TO THE WARRANTIES OF MERCHANTABILITY," +
                "\r\n" +
                "FITNESS FOR A PARTICULAR PURPOSE AND NONINFRINGEMENT. IN NO EVENT SHALL THE" +
                "\r\n" +
                "AUTHORS OR COPYRIGHT HOLDERS BE LIABLE FOR ANY CLAIM, DAMAGES OR OTHER" +
                "\r\n" +
                "LIABILITY, WHETHER IN AN ACTION OF CONTRACT, TORT OR OTHERWISE, ARISING FROM," +
                "\r\n" +
                "OUT OF OR IN CONNECTION WITH THE SOFTWARE OR THE USE OR OTHER DEALINGS IN THE" +
                "\r\n" +
                "SOFTWARE." +
                "\r\n" +
                "\r\n" +
                "TERMS OF USE - EASING EQUATIONS" +
                "\r\n" +
                "Open source under the BSD License." +
                "\r\n" +
                "Copyright (c)2001 Robert Penner" +
                "\r\n" +
                "All rights reserved." +
                "\r\n" +
                "Redistribution and use in source and binary forms, with or without modification," +
                "\r\n" +
                " are permitted provided that the following conditions are met:" +
                "\r\n" +
                "Redistributions of source code must retain the above copyright notice, this list of conditions and the following disclaimer." +
                "\r\n" +
                "Redistributions in binary form must reproduce the above copyright notice, this list of conditions and the following disclaimer" +
                "\r\n" +
                " in the documentation and/or other materials provided with the distribution." +
                "\r\n" +
                "Neither the name of the author nor the names of contributors may be used to endorse or promote products derived from" +
                "\r\n" +
                "this software without specific prior written permission." +
                "\r\n" +
                "THIS SOFTWARE IS PROVIDED BY THE COPYRIGHT HOLDERS AND CONTRIBUTORS “AS IS“ AND ANY EXPRESS OR IMPLIED WARRANTIES," +
                "\r\n" +
                "INCLUDING, BUT NOT LIMITED TO, THE IMPLIED WARRANTIES OF MERCHANTABILITY AND FITNESS FOR A PARTICULAR PURPOSE ARE DISCLAIMED." +
                "\r\n" +
                "IN NO EVENT SHALL THE COPYRIGHT OWNER OR CONTRIBUTORS BE LIABLE FOR ANY DIRECT, INDIRECT, INCIDENTAL, SPECIAL, EXEMPLARY," +
                "\r\n" +
                "OR CONSEQUENTIAL DAMAGES (INCLUDING, BUT NOT LIMITED TO, PROCUREMENT OF SUBSTITUTE GOODS OR SERVICES; LOSS OF USE, DATA, OR PROFITS;" +
                "\r\n" +
                "OR BUSINESS INTERRUPTION) HOWEVER CAUSED AND ON ANY THEORY OF LIABILITY, WHETHER IN CONTRACT, STRICT LIABILITY," +
                "\r\n" +
                "OR TORT (INCLUDING NEGLIGENCE OR OTHERWISE) ARISING IN ANY WAY OUT OF THE USE OF THIS SOFTWARE, EVEN IF ADVISED OF" +
                "\r\n" +
                "THE POSSIBILITY OF SUCH DAMAGE." +
                "\r\n" +
                "\r\n" +
                "\r\n" +
                "\r\n" +
                "Uses SteamWorks.NET by Riley Labrecque https://steamworks.github.io" +
                "\r\n" +
                "\r\n" +
                "\r\n" +
                "The MIT License (MIT)" +
                "\r\n" +
                "\r\n" +
                "\r\n" +
                "Copyright (c) 2013-2018 Riley Labrecque" +
                "\r\n" +
                "\r\n" +
                "\r\n" +
                "\r\n" +
                "Permission is hereby granted, free of charge, to any person obtaining a copy of" +
                "\r\n" +
                "\r\n" +
                "this software and associated documentation files (the “Software“), to deal in" +
                "\r\n" +
                "\r\n" +
                "the Software without restriction, including without limitation the rights to" +
                "\r\n" +
                "\r\n" +
                "use, copy, modify, merge, publish, distribute, sublicense, and/or sell copies of" +
                "\r\n" +
                "\r\n" +
                "the Software, and to permit persons to whom the Software is furnished to do so," +
                "\r\n" +
                "\r\n" +
                "subject to the following conditions:" +
                "\r\n" +
                "\r\n" +
                "\r\n" +
                "\r\n" +
                "\r\n" +
                "The above copyright notice and this permission notice shall be included in all" +
                "\r\n" +
                "\r\n" +
                "copies or substantial portions of the Software." +
                "\r\n" +
                "\r\n" +
                "\r\n" +
                "\r\n" +
                "\r\n" +
                "THE SOFTWARE IS PROVIDED “AS IS“, WITHOUT WARRANTY OF ANY KIND, EXPRESS OR" +
                "\r\n" +
                "\r\n" +
                "IMPLIED, INCLUDING BUT NOT LIMITED TO THE WARRANTIES OF MERCHANTABILITY, FITNESS" +
                "\r\n" +
                "\r\n" +
                "FOR A PARTICULAR PURPOSE AND NONINFRINGEMENT. IN NO EVENT SHALL THE AUTHORS OR" +
                "\r\n" +
                "\r\n" +
                "COPYRIGHT HOLDERS BE LIABLE FOR ANY CLAIM, DAMAGES OR OTHER LIABILITY, WHETHER" +
                "\r\n" +
                "\r\n" +
                "IN AN ACTION OF CONTRACT, TORT OR OTHERWISE, ARISING FROM, OUT OF OR IN" +
                "\r\n" +
                "\r\n" +
                "CONNECTION WITH THE SOFTWARE OR THE USE OR OTHER DEALINGS IN THE SOFTWARE " +
                "</b></size>";

        // Returned as one string and shown in the same text component as the credits. Its full
        // length is part of what the controller scrolling in Update has to cover from 1 down to 0.
        return text;
    }
}
