// Browser test of the pop-up XML editor in the example list form, which must be running
// (example/start.sh): node tests/popup.test.js
const assert = require('assert');
const { chromium } = require('playwright-core');

(async () => {
    const browser = await chromium.launch({ executablePath: '/usr/bin/chromium', args: ['--no-sandbox', '--disable-background-networking'] });
    try {
        const page = await browser.newPage();
        const failures = [], posts = [];
        page.on('pageerror', error => failures.push(error.message));
        page.on('response', response => response.status() >= 400 && failures.push(response.status() + ' ' + response.url()));
        page.on('request', request => request.method() == 'POST' && posts.push(request.url()));
        await page.goto('http://127.0.0.1:8080/ListForm.aspx?mode=New');
        const notes = page.locator('#Notes_ctl00'), dialog = page.locator('.ui-dialog:visible');
        const edit = async (button, text) => {
            await page.click('input[name="Notes$ctl01"]');
            assert.equal(await dialog.locator('.ui-dialog-title').textContent(), 'Notes');
            assert.equal(await dialog.locator('.CodeMirror').evaluate(editor => editor.CodeMirror.getValue()), await notes.inputValue());
            await dialog.locator('.CodeMirror').click();
            await page.keyboard.press('Control+A');
            await page.keyboard.type(text);
            await dialog.locator('button', { hasText: button }).click();
            await dialog.waitFor({ state: 'detached' });
        };
        const start = await notes.inputValue();
        await edit('Cancel', '<notes>dropped</notes>');
        assert.equal(await notes.inputValue(), start);
        await edit('OK', '<notes>kept</notes>');
        assert.equal(await notes.inputValue(), '<notes>kept</notes>');
        assert.deepEqual(posts, []);
        await page.fill('#Book_ctl00', '<book><title>Emma</title><year>1815</year></book>');
        await Promise.all([page.waitForURL('**/ListForm.aspx?mode=Display'), page.click('input[name=Save]')]);
        assert.equal(await page.locator('cite').textContent(), 'Emma');
        await page.goto('http://127.0.0.1:8080/ListForm.aspx?mode=Edit');
        assert.equal(await notes.inputValue(), '<notes>kept</notes>');
        assert.deepEqual(failures, []);
        console.log('pop-up editor: passed');
    } finally {
        await browser.close();
    }
})().catch(error => { console.error(error); process.exit(1); });
