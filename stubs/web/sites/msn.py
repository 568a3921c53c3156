"""Stand-in for msn.com's videos, read by the MSN extension: video pages whose data-metadata
attribute holds the HTML-escaped JSON (title, description, videoFiles in the order 480, 104, 180,
720, 1080, 240, 90 lines), the search results page (links after the "srchres" marker) and the
media files those JSON links name."""
import html, json, re
from server import site, catalogue, reply, media, matching

VIDEOS = catalogue('msn')
VIDEOS += [
    {'id': 'AAkT3rX', 'slug': 'volcano-erupts-at-dawn', 'title': 'Volcano Erupts at Dawn',
     'description': 'Lava lights up the morning sky'},
    {'id': 'AAkU8pQ', 'slug': 'puppy-meets-snow', 'title': 'Puppy Meets Snow',
     'description': 'A puppy sees snow for the first time'},
]
LINES = ['480', '104', '180', '720', '1080', '240', '90']


def link(v):
    return '/en-us/video/news/%s/vi-%s' % (v['slug'], v['id'])


@site('msn.com', 'www.msn.com')
def page(req):
    if req.path == '/en-us/video/searchresults':
        found = ''.join('<li><a href="%s">%s</a></li>' % (link(v), v['title'])
                        for v in matching(VIDEOS, req.query.get('q')))
        return reply('<html><body><a href="/en-us/video/">Video</a><div id="srchres"><ul>%s</ul>'
                     '</div></body></html>' % found)
    m = re.match(r'/en-us/video/media/(\w+)_(\d+)\.mp4$', req.path)
    if m and any(v['id'] == m.group(1) for v in VIDEOS) and m.group(2) in LINES:
        return media('msn-' + m.group(1), 'mp4')
    v = next((v for v in VIDEOS if req.path.rstrip('/').endswith('/vi-' + v['id'])), None)
    if v and req.path.startswith('/en-us/video/'):
        meta = {'title': v['title'], 'description': v['description'],
                'videoFiles': [{'url': 'http://www.msn.com/en-us/video/media/%s_%s.mp4' % (v['id'], h)}
                               for h in LINES]}
        return reply('<html><head><title>%s</title></head><body><div class="video" data-metadata="%s">'
                     '</div></body></html>' % (html.escape(v['title']), html.escape(json.dumps(meta))))
